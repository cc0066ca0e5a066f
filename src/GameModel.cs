/*
 * Keeps the game-progress save: the best time for each stage step, the battle scene about to be
 * entered, and the last offline timestamp. One shared instance is loaded from PlayerPrefsEx under
 * KEY_GAME_SAVE_DATA the first time Instance is read, or built fresh when nothing is stored.
 * Mutating methods raise a dirty flag. CheckSaveData writes the whole object back only while that
 * flag is up, then clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏相关数据
/// </summary>
[Serializable]
public class GameModel
{
    private static GameModel instance;
    /// <summary>
    /// Dirty flag. UpdateTaskInfo and UpdateOffLineTime raise it, and CheckSaveData clears it after
    /// writing. EnterBattleScene leaves it untouched.
    /// </summary>
    private bool mIsModelChanged = false;

    /// <summary>
    /// 每个关卡的完成时间
    /// </summary>
    public List<TaskInfo> mTaskInfos = new List<TaskInfo>();

    /// <summary>
    /// 战斗场景的类型
    /// </summary>
    public BattleSceneType mEnterSceneType;

    /// <summary>
    /// 主线任务Id
    /// </summary>
    public string mTaskID;

    /// <summary>
    /// 主线任务的子任务索引
    /// </summary>
    public int mTaskIndex;

    /// <summary>
    /// 上次离线的时间戳
    /// </summary>
    public long mLastOffLineTime;

    public static GameModel Instance
    {
        get
        {
            // The first read loads or creates the model. Later reads return that same object, so
            // every caller shares one state.
            if (instance == null)
            {
                instance = Load();
            }
            return instance;
        }
    }

    static GameModel Load()
    {
        GameModel model = PlayerPrefsEx.GetObject<GameModel>(Constant.KEY_GAME_SAVE_DATA);
        if (model == null)
        {
            //首次
            model = new GameModel();
            model.Init();
        }
        return model;
    }

    private void Init()
    {
        
    }

    /// <summary>
    /// 更新Task进度
    /// </summary>
    /// <param name="taskID"></param>
    /// <param name="childTaskIndex"></param>
    /// <param name="costTime"></param>
    public void UpdateTaskInfo(string taskID, int childTaskIndex, long costTime)
    {
        bool has = false;
        // A record matches only when both the task ID and the child index are equal, and the
        // search stops at the first match.
        foreach (var info in mTaskInfos)
        {
            if (info.taskID == taskID && info.childTaskIndex == childTaskIndex)
            {
                // Keeps the fastest time. With 90 stored, a new 120 leaves 90, while a new 60
                // replaces it.
                if (info.costTime >= costTime)
                {
                    info.costTime = costTime;
                }
                has = true;
                break;
            }
        }

        if (!has)
        {
            TaskInfo newInfo = new TaskInfo();
            newInfo.taskID = taskID;
            newInfo.childTaskIndex = childTaskIndex;
            newInfo.costTime = costTime;
            mTaskInfos.Add(newInfo);
        }
        
        // Raised even when an existing record kept its old time.
        mIsModelChanged = true;
    }

    /// <summary>
    /// 更新在线时间
    /// </summary>
    public void UpdateOnLineTime()
    {
        
    }

    /// <summary>
    /// 进入战斗场景
    /// </summary>
    public void EnterBattleScene(BattleSceneType sceneType, string taskId = "", int taskIndex = 0)
    {
        mEnterSceneType = sceneType;
        mTaskID = taskId;
        mTaskIndex = taskIndex;
    }
    
    /// <summary>
    /// 更新离线时间
    /// </summary>
    public void UpdateOffLineTime()
    {
        mLastOffLineTime = Utils.TimestampNow();
        mIsModelChanged = true;
    }

    /// <summary>
    /// 检测是否要保存数据
    /// </summary>
    public void CheckSaveData()
    {
        if (!mIsModelChanged)
        {
            return;
        }
        PlayerPrefsEx.SetObject(Constant.KEY_GAME_SAVE_DATA,this);
        mIsModelChanged = false;
        Debug.Log("游戏信息保存成功");
    }
}
