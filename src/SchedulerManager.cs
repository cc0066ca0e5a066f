/*
 * Runs callbacks after a delay, once, a set number of times or forever, keyed by the callback
 * delegate itself. Update must be called once per frame from outside, and it adds Time.deltaTime
 * to each timer. The delegate that Scheduler returns is the handle RemoveScheduler needs.
 */
using System.Collections.Generic;
using UnityEngine;

class SchedulerItem
{
    public float mIntervalTime;
    public float mTime;
    public int mLoopTimes;

    public SchedulerItem(float intervalTime, int loopTimes)
    {
        mIntervalTime = intervalTime;
        mTime = 0;
        mLoopTimes = loopTimes;
    }
}

/// <summary>
/// 定时器管理器
/// </summary>
public class SchedulerManager
{

    private Dictionary<System.Action, SchedulerItem> schedulerList = new Dictionary<System.Action, SchedulerItem>();

    private static SchedulerManager _instance = null;

    /// <summary>
    /// 定时器管理器-单例
    /// </summary>
    /// <value>The instance.</value>
    public static SchedulerManager Instance
    {
        get
        {

            if (_instance == null)
            {
                _instance = new SchedulerManager();
                _instance.Init();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public bool Init()
    {
        return true;
    }
    /// <summary>
    /// 反初始化
    /// </summary>
    public void DeInit()
    {
        schedulerList.Clear();
    }
    /// <summary>
    /// 创建定时器方法，该方法返回值必须捕获
    /// </summary>
    /// <param name="callback">回调</param>
    /// <param name="intervalTime">延迟时间，s</param>
    /// <param name="loopTimes">循环次数，-1无限循环，0表示不循环，执行一次后被销毁，可使用SchedulerOnce方法</param>
    public System.Action Scheduler(System.Action callback, float intervalTime, int loopTimes = -1)
    {
        // Dictionary.Add throws ArgumentException when an equal delegate, such as the same method
        // on the same target, is already scheduled.
        schedulerList.Add(callback, new SchedulerItem(intervalTime, loopTimes));
        return callback;
    }
    /// <summary>
    /// 执行一次
    /// </summary>
    public System.Action SchedulerOnce(System.Action callback, float intervalTime)
    {
        return Scheduler(callback, intervalTime, 0);
    }

    /// <summary>
    /// 移除定时器
    /// </summary>
    public void RemoveScheduler(System.Action callback)
    {
        if (callback == null)
        {
            Debug.LogWarning("RemoveScheduler Action: null");
            return;
        }
        schedulerList.Remove(callback);
    }
    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        if (schedulerList.Count == 0)
        {
            return;
        }
        // Iterating a copy lets callbacks add or remove timers; the copy shares the SchedulerItem
        // objects, so time updates reach the real entries, and a timer removed meanwhile is skipped.
        foreach (KeyValuePair<System.Action, SchedulerItem> keyV in new Dictionary<System.Action, SchedulerItem>(schedulerList))
        {
            if (!schedulerList.ContainsKey(keyV.Key))
            {
                continue;
            }
            keyV.Value.mTime += Time.deltaTime;
            if (keyV.Value.mTime >= keyV.Value.mIntervalTime)
            {
                // mLoopTimes counts extra runs: 0 removes the timer on this run, and 2 gives three
                // runs in all (2 to 1, 1 to 0, then removal), while a negative value never ends.
                if (keyV.Value.mLoopTimes == 0)
                {
                    schedulerList.Remove(keyV.Key);
                }
                else if (keyV.Value.mLoopTimes > 0)
                {
                    keyV.Value.mLoopTimes--;
                    // Resetting to 0 drops any overshoot, so with a 1 s interval and 0.3 s frames
                    // the runs come at 1.2 s, 2.4 s and so on, and a timer fires at most once per
                    // frame.
                    keyV.Value.mTime = 0;
                }
                else if (keyV.Value.mLoopTimes < 0)
                {
                    keyV.Value.mTime = 0;
                }

                try
                {
                    if (keyV.Key != null)
                    {
                        keyV.Key();
                    }
                }
                catch (System.Exception e)
                {
                    // A throwing callback is only logged, and its timer state has already
                    // advanced, so it is not retried early.
                    Debug.LogWarning("Update:" + e);
                }
            }
        }
    }
}
