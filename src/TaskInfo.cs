using System;

/// <summary>
/// 关卡完成记录
/// </summary>
[Serializable]
public class TaskInfo
{
    public string taskID;
    public int childTaskIndex;
    /// <summary>
    /// 最短用时（秒）
    /// </summary>
    public long costTime;
}
