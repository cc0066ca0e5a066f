/*
 * Holds SkillLibrary.csv keyed by each row's Level; GetSkillDatasByID takes that level.
 * Dictionary.Add throws on a repeated Level, which stops Init partway through. A missing level
 * returns null.
 */
using System.Collections.Generic;

public class StaticSkillLibrary
{
    private Dictionary<long, Static_SkillLibrary_t> mDatas = new Dictionary<long, Static_SkillLibrary_t>();

    public bool Init()
    {
        CSVReader reader = new CSVReader();
        string filename = "SkillLibrary.csv";
        string content = ResourceManager.Instance.LoadResourceEditText("CSV/" + filename);
        reader.LoadCSVFile(content);
        int rowCount = reader.GetRowCount();
        mDatas.Clear();
        for (int i = 0; i < rowCount; ++i)
        {
            var source = reader.GetRow(i);
            var data = new Static_SkillLibrary_t(ref source);
            mDatas.Add(data.Level, data);
        }
        return true;
    }

    public Static_SkillLibrary_t GetSkillDatasByID(long level)
    {
        Static_SkillLibrary_t data;
        mDatas.TryGetValue(level, out data);
        return data;
    }
}
