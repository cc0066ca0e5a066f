/*
 * Holds Furniture.csv, one row per furniture at one level. Init reads the file again into a new
 * list, dropping earlier rows. Lookups scan the rows in file order and return the first with the
 * given ID and Level, or null when none matches.
 */
using System.Collections.Generic;

public class StaticFurniture
{
    private List<Static_Furniture_t> mDatas = new List<Static_Furniture_t>();

    public bool Init()
    {
        CSVReader reader = new CSVReader();
        string filename = "Furniture.csv";
        string content = ResourceManager.Instance.LoadResourceEditText("CSV/" + filename);
        reader.LoadCSVFile(content);
        int rowCount = reader.GetRowCount();
        mDatas = new List<Static_Furniture_t>();
        for (int i = 0; i < rowCount; ++i)
        {
            var source = reader.GetRow(i);
            mDatas.Add(new Static_Furniture_t(ref source));
        }
        return true;
    }

    public Static_Furniture_t GetFurnitureDatasByIDAndLevel(string furnitureID, int level)
    {
        for (int i = 0; i < mDatas.Count; i++)
        {
            if (mDatas[i].ID == furnitureID && mDatas[i].Level == level)
            {
                return mDatas[i];
            }
        }
        return null;
    }
}
