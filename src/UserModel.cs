/*
 * Holds the player's persistent profile: currencies, level and experience, task progress, unlocked
 * weapons with their skill levels, adventure entry counts and furniture. One shared instance is
 * loaded from PlayerPrefsEx under KEY_USER_SAVE_DATA, or on a first run filled with starting
 * values from StaticDataInterface.Configs. Resource setters broadcast an update message through
 * MessageManager, and every change raises mUserInfoChanged. CheckSaveData writes the whole object
 * only while that flag is up. Init marks the model ready and resets adventure entry counts when a
 * new local day has begun.
 */
using System;
using Serialization;
using UnityEngine;

[Serializable]
public class UserModel
{
    // 数据是否初始化完成
    public static bool IsModelInited;

    private static UserModel instance;

    private bool _isFinishTutorial; //进过教学

    private long _power;
    private long _gold;
    private long _diamond;
    private long _talentPoints;
    private long _skillBookCount;
    public int mCurLevel;
    public int mCurExp;

    public string mCurTaskId;
    public int mCurTaskIndex;
    public string mCurWearWeaponID;
    public long mLastLoginTimestamp;
    private long _grandTotalSkillPoint;
    private long _skillLibraryLevel;
    private long _skillLibraryCD;
    
    /// <summary>
    /// 任务进度
    /// key: 已完成进度的taskID
    /// value: 子任务Index
    /// </summary>
    public SerializableDictionary<string, int> mTasks = new SerializableDictionary<string, int>();

    /// <summary>
    /// 拥有的武器
    /// key: weaponId
    /// value: 技能<skillId, level>
    /// </summary>
    public SerializableDictionary<string, SerializableDictionary<string, int>> mWeapons =
        new SerializableDictionary<string, SerializableDictionary<string, int>>();

    /// <summary>
    /// 拥有的副本
    /// key: advertureId
    /// value: 难度<diffLevel, 进入次数
    /// </summary>
    public SerializableDictionary<string, SerializableDictionary<int, int>> mAdventures =
        new SerializableDictionary<string, SerializableDictionary<int, int>>();

    /// <summary>
    /// 拥有的家具
    /// key: FurnishingID
    /// value: 家具等级
    /// </summary>
    public SerializableDictionary<string, int> mFurnishings =
        new SerializableDictionary<string, int>();
    
    /// <summary>
    /// Dirty flag. The mutating members below raise it, and only CheckSaveData clears it, after a
    /// write.
    /// </summary>
    private bool mUserInfoChanged;

    public static UserModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Load();
            }

            return instance;
        }
        // The setter replaces the cached instance. After setting null, the next read loads from
        // storage again.
        set => instance = value;
    }

    /// <summary>
    /// 是否进行完教学
    /// </summary>
    public bool mIsFinishTutorial
    {
        get { return _isFinishTutorial; }
        set
        {
            _isFinishTutorial = value;
            mUserInfoChanged = true;
        }
    }

    /// <summary>
    /// 体力
    /// </summary>
    public long mPower
    {
        get { return _power; }
        set
        {
            _power = value;
            MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_POWER, null );
            mUserInfoChanged = true;
        }
    }
    
    /// <summary>
    /// 金币
    /// </summary>
    public long mGold
    {
        get { return _gold; }
        set
        {
            _gold = value;
            MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_GOLD, null );
            mUserInfoChanged = true;
        }
    }
    
    /// <summary>
    /// 钻石
    /// </summary>
    public long mDiamond
    {
        get { return _diamond; }
        set
        {
            _diamond = value;
            MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_DIAMOND, null );
            mUserInfoChanged = true;
        }
    }
    
    /// <summary>
    /// 天赋点
    /// </summary>
    public long mTalentPoints
    {
        get { return _talentPoints; }
        set
        {
            _talentPoints = value;
            MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_TALENT_POINTS, null );
            mUserInfoChanged = true;
        }
    }
    
    /// <summary>
    /// 知识书数量
    /// </summary>
    public long mSkillBookCount
    {
        get { return _skillBookCount; }
        set
        {
            _skillBookCount = value;
            // Owning books for the first time also unlocks the bookshelf furniture at level 1,
            // through UpdateFurnishings, which re-checks task unlocks. Once the shelf exists,
            // later changes leave it alone, and a count back at 0 does not remove it.
            if (value > 0 && !mFurnishings.ContainsKey(Constant.FURNITURE_BOOK_STORE))
            {
                //更新书架
                UpdateFurnishings(Constant.FURNITURE_BOOK_STORE, 1);            
            }
            MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_SKILL_BOOK_COUNT, null );
            mUserInfoChanged = true;
        }
    }
    
    /// <summary>
    /// 技能点数量
    /// </summary>
    public long mGrandTotalSkillPoint
    {
        get { return _grandTotalSkillPoint; }
        set
        {
            _grandTotalSkillPoint = value;
            MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_GRAND_TOTAL_SKILL_POINT, null );
            mUserInfoChanged = true;
        }
    }
    
    /// <summary>
    /// 技能书架等级
    /// </summary>
    public long mSkillLibraryLevel
    {
        get { return _skillLibraryLevel; }
        set
        {
            _skillLibraryLevel = value;
            MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_SKILL_LIBRARY_LEVEL, null );
            mUserInfoChanged = true;
        }
    }
    
    /// <summary>
    /// 技能书架CD
    /// </summary>
    public long mSkillLibraryCD
    {
        get { return _skillLibraryCD; }
        set
        {
            _skillLibraryCD = value;
            // A countdown that overshoots ends at 0: setting 5 - 8 stores 0.
            if (_skillLibraryCD < 0)
            {
                _skillLibraryCD = 0;
            }
            MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_SKILL_LIBRARY_CD, null );
            mUserInfoChanged = true;
        }
    }
    
    static UserModel Load()
    {
        UserModel model = PlayerPrefsEx.GetObject<UserModel>(Constant.KEY_USER_SAVE_DATA);
        if (model == null)
        {
            //首次
            model = new UserModel();
            // Only a first run, with nothing stored, gets starting values. A loaded save keeps its
            // own values.
            model.LoadInitData();
        }
        return model;
    }
    
    /// <summary>
    /// 初始化UserModel，确保数据完全加载后调用
    /// </summary>
    public void Init()
    {
        IsModelInited = true;
        CheckRefreshData();
    }
    
    /// <summary>
    /// 检测是否日刷新
    /// </summary>
    public void CheckRefreshData()
    {
        long intervalDay = Utils.GetLocalDaysInterval(Utils.TimestampNow(), mLastLoginTimestamp);
        // On a new local day, every adventure's per-difficulty entry count drops to 0. The
        // adventure and difficulty keys are kept, so UpdateAdvantureTimes still treats those
        // adventures as known.
        if (intervalDay > 0)
        {
            //刷新副本状态
            var newAdventures = new SerializableDictionary<string, SerializableDictionary<int, int>>();
            foreach (var entry in mAdventures)
            {
                var newData = new SerializableDictionary<int, int>();
                foreach (var it in entry.Value)
                {
                    newData.Add(it.Key, 0);
                }
                newAdventures.Add(entry.Key, newData);
            }
            mAdventures.Clear();
            mAdventures = newAdventures;
        }
        // The login time is refreshed on every call, even on the same day, so each call marks the
        // model dirty.
        mLastLoginTimestamp = Utils.TimestampNow();
        mUserInfoChanged = true;
    }

    private void LoadInitData()
    {
        // Writes the backing fields directly, so no update messages go out during first-run setup.
        // mSkillLibraryLevel below goes through its property and does send one.
        _isFinishTutorial = false;
        _power = 100;
        _gold = StaticDataInterface.Configs.GetLongDataById("StartGold");
        _diamond = StaticDataInterface.Configs.GetLongDataById("StartDiamond");
        _talentPoints = StaticDataInterface.Configs.GetLongDataById("StartTalentPoints");
        _skillBookCount = StaticDataInterface.Configs.GetLongDataById("StartSkillBookCounts");
        mCurWearWeaponID = StaticDataInterface.Configs.GetDataById("StartWeaponID");
        //解锁初始武器
        UnlockNewWeapon(mCurWearWeaponID);

        mCurTaskId = StaticDataInterface.Configs.GetDataById("StartTaskID");
        mCurTaskIndex = 0;
        mTasks.Add(mCurTaskId, mCurTaskIndex);
        
        mCurLevel = 1;
        mCurExp = 0;
        mLastLoginTimestamp = Utils.TimestampNow();
        mSkillLibraryLevel = 1;
        // Four fixed furniture items, plus the one named by the "StartFurnish" config, start at
        // level 1.
        mFurnishings.Add(Constant.FURNITURE_OPEN_TASK, 1);
        mFurnishings.Add(Constant.FURNITURE_TASK, 1);
        mFurnishings.Add(Constant.FURNITURE_SKILL, 1);
        mFurnishings.Add(Constant.FURNITURE_WEAPON, 1);
        string startFurnish = StaticDataInterface.Configs.GetDataById("StartFurnish");
        mFurnishings.Add(startFurnish, 1);
        mUserInfoChanged = true;
        Debug.Log("初始化用户数据");
    }
    
    /// <summary>
    /// 更新用户经验值
    /// </summary>
    /// <param name="addExp"></param>
    public void UpdatePlayerExp(int addExp)
    {
        mCurExp += addExp;
        mUserInfoChanged = true;
    }

    /// <summary>
    /// 玩家升级
    /// </summary>
    /// <param name="level"></param>
    public void UpdatePlayerLevel(int level)
    {
        mCurLevel = level;
        // The cost subtracted comes from the entry looked up with level - 1. Reaching level 3 with
        // 250 exp, where that entry's CostExp is 200, leaves 50.
        Static_UserPlayer_t playerData = StaticDataInterface.UserPlayer.GetPlayerDataByLevel(level - 1);
        mCurExp -= playerData.CostExp;
        mUserInfoChanged = true;
    }

    /// <summary>
    /// 获取当前武器的技能ID
    /// </summary>
    /// <param name="index"></param>
    public string GetCurSkillID(int index)
    {
        // Returns the key at position index in the current weapon's skill dictionary, in
        // enumeration order. An index past the end gives "".
        var skillLevels = mWeapons[mCurWearWeaponID];
        int i = 0;
        foreach (var entry in skillLevels)
        {
            if (i == index)
            {
                return entry.Key;
            }
            i++;
        }

        return "";
    }

    /// <summary>
    /// 解锁新武器
    /// </summary>
    /// <param name="weaponID"></param>
    public void UnlockNewWeapon(string weaponID)
    {
        // Unlocking an owned weapon again is refused with an error log, so its existing skill
        // levels are not reset here.
        if (mWeapons.ContainsKey(weaponID))
        {
            Debug.LogError($"此武器已经解锁了:{weaponID}");
            return;
        }
        var weaponData = StaticDataInterface.WeaponInfo.GetData(weaponID);
        var skillLevels = new SerializableDictionary<string, int>();
        for (int i = 0; i < weaponData.SkillList.Count; i++)
        {
            // Every skill of a newly unlocked weapon starts at level 1.
            skillLevels.Add(weaponData.SkillList[i].Id, 1);
        }
        mWeapons.Add(weaponID, skillLevels);
        mUserInfoChanged = true;
    }

    /// <summary>
    /// 装备武器
    /// </summary>
    /// <param name="weaponID"></param>
    public void WearWeapon(string weaponID)
    {
        // Re-equipping the current weapon does nothing: no message is sent and the save flag is
        // not raised.
        if (mCurWearWeaponID == weaponID)
        {
            return;
        }
        mCurWearWeaponID = weaponID;
        
        MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_WEAPON, null );
        mUserInfoChanged = true;
        var weaponData = StaticDataInterface.WeaponInfo.GetData(weaponID);
        // Outside battle, with no GameManager or player unit, only the saved choice changes.
        if (GameManager.Instance != null && GameManager.Instance.mPlayerUnit != null)
        {
            GameManager.Instance.mPlayerUnit.SwitchWeapon(weaponData);
        }
    }

    /// <summary>
    /// 升级武器技能
    /// </summary>
    public void UpgradeWeaponSkill(string weaponId, string skillID, int SkillLevel)
    {
        // Skill levels can only be set on unlocked weapons. Otherwise an error is logged and
        // nothing is marked for saving.
        if (!mWeapons.ContainsKey(weaponId))
        {
            Debug.LogError($"此武器没有解锁：{weaponId}");
            return;
        }

        mWeapons[weaponId][skillID] = SkillLevel;
        
        MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_SKILL_LEVEL, null );
        mUserInfoChanged = true;
    }

    /// <summary>
    /// 获取武器技能等级
    /// </summary>
    /// <param name="weaponId"></param>
    /// <param name="skillID"></param>
    public int GetWeaponSkillLevel(string weaponId, string skillID)
    {
        // An unknown weapon or skill reads as level 1, the same level a freshly unlocked skill
        // gets.
        if (!mWeapons.ContainsKey(weaponId))
        {
            return 1;
        }

        if (!mWeapons[weaponId].ContainsKey(skillID))
        {
            return 1;
        }

        return mWeapons[weaponId][skillID];
    }
    
    /// <summary>
    /// 更新当前任务进度
    /// </summary>
    /// <param name="taskId"></param>
    /// <param name="childTaskIndex"></param>
    public void UpdateCurTask(string taskId, int childTaskIndex)
    {
        // The current task is always overwritten, even with an earlier index, while mTasks keeps
        // the highest index seen per task. With mTasks[T] = 3, UpdateCurTask(T, 2) sets
        // mCurTaskIndex to 2 but leaves mTasks[T] at 3.
        mCurTaskId = taskId;
        mCurTaskIndex = childTaskIndex;
        MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_CUR_TASK, null );

        if (!mTasks.ContainsKey(taskId))
        {
            mTasks.Add(taskId, childTaskIndex);
        }
        else if(mTasks[taskId] < childTaskIndex)
        {
            mTasks[taskId] = childTaskIndex;
        }
        mUserInfoChanged = true;
    }

    /// <summary>
    /// 更新副本进度
    /// </summary>
    /// <param name="adventureID"></param>
    /// <param name="index"></param>
    public bool UpdateAdvantureTimes(string adventureID, int index)
    {
        // Counts entries per adventure and difficulty. The first entry of an unseen adventure
        // stores 1 and returns true. Later entries return false, even on a new difficulty; a
        // second call with the same ID and index raises 1 to 2.
        bool bNewAdventure = false;
        if (!mAdventures.ContainsKey(adventureID))
        {
            var diffInfo = new SerializableDictionary<int, int>();
            diffInfo.Add(index, 1);
            mAdventures.Add(adventureID, diffInfo);
            bNewAdventure = true;
        }
        else
        {
            var diffInfo = mAdventures[adventureID];
            if (diffInfo.ContainsKey(index))
            {
                diffInfo[index] += 1;
            }
            else
            {
                diffInfo.Add(index, 1);
            }
        }
        mUserInfoChanged = true;
        return bNewAdventure;
    }

    /// <summary>
    /// 更新家具
    /// </summary>
    /// <param name="furnishingID"></param>
    /// <param name="level"></param>
    public void UpdateFurnishings(string furnishingID, int level)
    {
        if (mFurnishings.ContainsKey(furnishingID))
        {
            mFurnishings[furnishingID] = level;
        }
        else
        {
            mFurnishings.Add(furnishingID, level);
        }
        // Any furniture update triggers the task-unlock re-check, even when the level is
        // unchanged.
        GameFunction.UpdateUnlockTask();
        mUserInfoChanged = true;
    }

    /// <summary>
    /// 检测是否保存数据
    /// </summary>
    public void CheckSaveData()
    {
        if (!mUserInfoChanged)
        {
            return;
        }
        // Writes the whole object under one key.
        PlayerPrefsEx.SetObject(Constant.KEY_USER_SAVE_DATA,this);
        mUserInfoChanged = false;
        Debug.Log("用户信息保存成功");
    }
}
