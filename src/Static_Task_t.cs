/*
 * Turns one Task.csv row into a task record. The record holds the display data, difficulty, the
 * gold and experience rewards, the scene to load, and the furniture the task unlocks.
 */
using System.Collections.Generic;

/// <summary>
/// Task.csv 的一行：主线任务或它的一个子关卡
/// </summary>
public class Static_Task_t
{
    public string ID;
    public string Name;
    public string Icon;
    /// <summary>
    /// 子关卡ID列表，用;分隔
    /// </summary>
    public string ChildTask;
    public int DifficultLevel;
    public long RewardGold;
    public int RewardExp;
    public string UnlockFurnitureID;
    public string SceneName;

    /// <summary>
    /// Rewards are read with mixed widths: RewardGold as a long, RewardExp and DifficultLevel as
    /// ints.
    /// </summary>
    public Static_Task_t(ref Dictionary<string, string> row)
    {
        ID = CSVReader.GetString(row, "ID");
        Name = CSVReader.GetString(row, "Name");
        Icon = CSVReader.GetString(row, "Icon");
        ChildTask = CSVReader.GetString(row, "ChildTask");
        DifficultLevel = CSVReader.GetInt(row, "DifficultLevel");
        RewardGold = CSVReader.GetLong(row, "RewardGold");
        RewardExp = CSVReader.GetInt(row, "RewardExp");
        UnlockFurnitureID = CSVReader.GetString(row, "UnlockFurnitureID");
        SceneName = CSVReader.GetString(row, "SceneName");
    }
}
