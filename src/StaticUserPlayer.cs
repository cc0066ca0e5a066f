/*
 * Holds UserPlayer.csv keyed by the integer Level of each row. A repeated Level makes
 * Dictionary.Add throw during Init, and asking for a level that is not in the table returns null.
 */
using System.Collections.Generic;

public class StaticUserPlayer
{
    private Dictionary<int, Static_UserPlayer_t> mDatas = new Dictionary<int, Static_UserPlayer_t>();

    public bool Init()
    {
        CSVReader reader = new CSVReader();
        string filename = "UserPlayer.csv";
        string content = ResourceManager.Instance.LoadResourceEditText("CSV/" + filename);
        reader.LoadCSVFile(content);
        int rowCount = reader.GetRowCount();
        mDatas.Clear();
        for (int i = 0; i < rowCount; ++i)
        {
            var source = reader.GetRow(i);
            var data = new Static_UserPlayer_t(ref source);
            mDatas.Add(data.Level, data);
        }
        return true;
    }

    public Static_UserPlayer_t GetPlayerDataByLevel(int level)
    {
        Static_UserPlayer_t data;
        mDatas.TryGetValue(level, out data);
        return data;
    }
}
