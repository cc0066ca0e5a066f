/*
 * Loads weapon data objects through ResourceManager. It loads one by id under Data/Weapon/, or
 * loads every file the manager lists for that folder and leaves out any that load as null.
 */
using System.Collections.Generic;
using SydaVan;

/// <summary>
/// 武器配置：从 Data/Weapon/<id> 加载 WeaponDataObject
/// </summary>
public class WeaponInfo
{
    const string WEAPON_PATH = "Data/Weapon/";

    public WeaponDataObject GetData(string weaponId)
    {
        return ResourceManager.Instance.LoadResource<WeaponDataObject>(WEAPON_PATH + weaponId);
    }

    /// <summary>
    /// 资源列表中的全部武器
    /// </summary>
    public List<WeaponDataObject> GetAllData()
    {
        var list = new List<WeaponDataObject>();
        foreach (string file in ResourceManager.Instance.GetFileList(WEAPON_PATH))
        {
            // Each listed entry is loaded as given, with no WEAPON_PATH prefix added.
            var data = ResourceManager.Instance.LoadResource<WeaponDataObject>(file);
            if (data != null)
            {
                list.Add(data);
            }
        }
        return list;
    }
}
