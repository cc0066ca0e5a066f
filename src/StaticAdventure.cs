/*
 * Holds the adventure table. Init reads "CSV/Adventure.csv" through ResourceManager and turns each
 * row into a Static_Adventure_t, and lookups scan the list by ID and difficulty.
 */
using System.Collections.Generic;

public class StaticAdventure
{
    private List<Static_Adventure_t> mDatas = new List<Static_Adventure_t>();

    public bool Init()
    {
        CSVReader reader = new CSVReader();
        string filename = "Adventure.csv";
        string content = ResourceManager.Instance.LoadResourceEditText("CSV/" + filename);
        reader.LoadCSVFile(content);
        int rowCount = reader.GetRowCount();
        // The list is replaced rather than appended to, so calling Init again does not duplicate
        // rows.
        mDatas = new List<Static_Adventure_t>();
        for (int i = 0; i < rowCount; ++i)
        {
            var source = reader.GetRow(i);
            mDatas.Add(new Static_Adventure_t(ref source));
        }
        return true;
    }

    public void DeInit()
    {
        mDatas.Clear();
    }

    public int GetCount()
    {
        return mDatas.Count;
    }

    public List<Static_Adventure_t> GetAdventureDatas()
    {
        // Returns the live list, so any change a caller makes changes the table.
        return mDatas;
    }

    public Static_Adventure_t GetAdventureData(string adventureID, int difficultLevel)
    {
        for (int i = 0; i < mDatas.Count; i++)
        {
            // The first row matching both ID and difficulty wins, and null means there is no such
            // row.
            if (mDatas[i].ID == adventureID && mDatas[i].DifficultLevel == difficultLevel)
            {
                return mDatas[i];
            }
        }

        return null;
    }
}
