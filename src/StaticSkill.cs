/*
 * Holds Skill.csv as a list in file order. Init replaces the list on every call. GetSkillData
 * returns the first row with the given Level, or null; GetCount gives the number of rows.
 */
using System.Collections.Generic;

public class StaticSkill
{
    private List<Static_Skill_t> mDatas = new List<Static_Skill_t>();

    public bool Init()
    {
        CSVReader reader = new CSVReader();
        string filename = "Skill.csv";
        string content = ResourceManager.Instance.LoadResourceEditText("CSV/" + filename);
        reader.LoadCSVFile(content);
        int rowCount = reader.GetRowCount();
        mDatas = new List<Static_Skill_t>();
        for (int i = 0; i < rowCount; ++i)
        {
            var source = reader.GetRow(i);
            mDatas.Add(new Static_Skill_t(ref source));
        }
        return true;
    }

    public int GetCount()
    {
        return mDatas.Count;
    }

    public Static_Skill_t GetSkillData(int level)
    {
        for (int i = 0; i < mDatas.Count; i++)
        {
            if (mDatas[i].Level == level)
            {
                return mDatas[i];
            }
        }
        return null;
    }
}
