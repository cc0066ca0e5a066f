/*
 * Indexes SkillDataObject resources from Data/Skill/ by their Id. Init clears the index first;
 * files that fail to load are skipped, and a later file with the same Id replaces an earlier one.
 * GetData maps a null id to "" and returns null when nothing matches.
 */
using System.Collections.Generic;
using SydaVan;

/// <summary>
/// 技能配置：预加载的 Data/Skill/ 下的 SkillDataObject，按Id索引
/// </summary>
public class SkillInfo
{
    private Dictionary<string, SkillDataObject> mDatas = new Dictionary<string, SkillDataObject>();

    public bool Init()
    {
        mDatas.Clear();
        foreach (string file in ResourceManager.Instance.GetFileList("Data/Skill/"))
        {
            var data = ResourceManager.Instance.LoadResource<SkillDataObject>(file);
            if (data != null)
            {
                mDatas[data.Id] = data;
            }
        }
        return true;
    }

    public SkillDataObject GetData(string skillId)
    {
        SkillDataObject data;
        mDatas.TryGetValue(skillId ?? "", out data);
        return data;
    }
}
