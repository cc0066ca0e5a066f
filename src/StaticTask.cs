/*
 * Holds Task.csv keyed by ID, plus the main tasks: rows with a non-empty ChildTask, in file order.
 * GameFunction.UpdateUnlockTask unlocks main tasks in that order. A repeated ID makes
 * Dictionary.Add throw during Init. GetMainTasks returns the list itself, not a copy, and
 * GetTaskDatasByID maps a null id to "", since TryGetValue rejects null keys.
 */
using System.Collections.Generic;

public class StaticTask
{
    private Dictionary<string, Static_Task_t> mDatas = new Dictionary<string, Static_Task_t>();
    /// <summary>
    /// 主线任务（有子关卡的行），按表中顺序
    /// </summary>
    private List<Static_Task_t> mMainTasks = new List<Static_Task_t>();

    public bool Init()
    {
        CSVReader reader = new CSVReader();
        string filename = "Task.csv";
        string content = ResourceManager.Instance.LoadResourceEditText("CSV/" + filename);
        reader.LoadCSVFile(content);
        int rowCount = reader.GetRowCount();
        mDatas.Clear();
        mMainTasks.Clear();
        for (int i = 0; i < rowCount; ++i)
        {
            var source = reader.GetRow(i);
            var data = new Static_Task_t(ref source);
            mDatas.Add(data.ID, data);
            if (!string.IsNullOrEmpty(data.ChildTask))
            {
                mMainTasks.Add(data);
            }
        }
        return true;
    }

    public List<Static_Task_t> GetMainTasks()
    {
        return mMainTasks;
    }

    public Static_Task_t GetTaskDatasByID(string taskID)
    {
        Static_Task_t data;
        mDatas.TryGetValue(taskID ?? "", out data);
        return data;
    }
}
