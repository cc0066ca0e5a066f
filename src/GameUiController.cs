/*
 * Drives the in-game HUD from shared model data. Start subscribes to model-change messages, fills
 * every widget once through InitUI, and schedules a one-second tick that grows skill-library
 * points, raises the player's power, refreshes the countdown and asks UserModel to check refresh
 * data. Every frame it advances the tutorial move check, redraws the health bar and redraws the
 * skill cooldown overlays. Joystick events become move, blink or attack calls on
 * SelfPlayerController, each gated by the tutorial controller while a tutorial runs. The cooldown
 * overlay fill amounts also serve as the readiness test for the skill buttons, so UpdateSkillCD
 * must keep running for skills to be released.
 */
using DG.Tweening;
using Serialization;
using SydaVan;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameUiController : MonoBehaviour, IMessageHandler
{
    /// <summary>
    /// Assigned in Awake with no guard, so whichever instance woke last is the one stored.
    /// </summary>
    public static GameUiController Instance;
    [Header("货币相关")]
    public Text mGold;          // 金币

    public Text mAddGold;       //加成的金币

    public Text mDiamond;       // 钻石

    [Header("武器相关")]
    public Text mWeaponName;
    public Image mWeapinIcon;

    [Header("主线任务")]
    public Text TaskChildIndex; // 任务子索引
    public Text mTaskName;
    public Image mTaskIcon;
    
    [Header("玩家")]
    public Image mRoleHp;                    

    [Header("虚拟方向")]
    public Transform mJoystickRoot;         // 虚拟方向
    public GameObject mJoystickWidget;      // 虚拟方向
    public SelfPlayerController mSelfPlayerCtrl; // 玩家控制器
    public TutorialCtrl mTutorialCtrl;
    /// <summary>
    /// Set to Utils.TimestampNow() only when the active scene is neither the tutorial scene nor the
    /// home scene.
    /// </summary>
    public long mStartTaskTime;
    
    [Header("选关菜单")]
    public GameObject mBattleMenuRoot;
    public GameObject mHomeMenuRoot;
    public GameObject mSkillMenuRoot;
    /// <summary>
    /// These arrays are indexed by skill slot. UpdateSkillCD loops over mSkillLockeds.Length.
    /// UpdateWeapon writes mSkillNames and mSkillIcons in dictionary order, so they need at least
    /// as many slots as the worn weapon has skills.
    /// </summary>
    public Text[] mSkillCDs;
    public Text[] mSkillNames;
    public Image[] mSkillIcons;
    public Image[] mSkillLockeds;

    //金币关卡倒计时
    public Text mDownTime;

    /// <summary>
    /// Keeps the action handed back by the scheduler so OnDestroy can unregister exactly that
    /// callback.
    /// </summary>
    private System.Action mScheduleTimer;

    private JoystickController mJoystickCtrl;
    
    /// <summary>
    /// Timestamp of the last joystick press made while the camera was not moving. It stays zero
    /// until the first press, which keeps CheckTutorialMove inactive.
    /// </summary>
    private long mTutorialMoveTime;

    private void Awake()
    {
        Instance = this;
    }
    
    void Start()
    {
        // Every route added here is removed together by RemoveListenerAll in OnDestroy.
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_GOLD, this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_DIAMOND, this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_CUR_TASK, this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_TALENT_POINTS, this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_POWER, this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_WEAPON, this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_SKILL_LEVEL, this);

        // InitUI fills the widgets and creates mJoystickCtrl, which DisableJoytick and the
        // joystick listeners depend on.
        InitUI();
        mScheduleTimer = SchedulerManager.Instance.Scheduler(() =>
        {
            UpdateSkillLibrary();
            UpdatePlayerPower();
            UpdateDownTime();
            
            // 检查一下刷新时间，防止初始化没有完成就被销毁了
            UserModel.Instance.CheckRefreshData();
        }, 1f);
        
        // The loading screen is hidden and the fade-out started only after the HUD has been
        // filled.
        LoadingComponent.Instance.Hide();
        TransitionScene.Instance.DoFadeOut();
    }
    
    void Update()
    {
        CheckTutorialMove();  //检查玩家是否移动中
        UpdateRoleHp();
        // Runs every frame, so the overlay fill that ButtonClick reads is at most one frame old.
        UpdateSkillCD();
    }

    private void OnDestroy()
    {
        MessageManager.GetInstance().RemoveListenerAll(this);
        // The null check covers destruction before Start has assigned the timer.
        if(mScheduleTimer != null) SchedulerManager.Instance.RemoveScheduler(mScheduleTimer);
        mScheduleTimer = null;
    }

    /// <summary>
    /// Power and skill-level messages are accepted here but change nothing. Power is refreshed by
    /// the one-second tick, and skill icons are refreshed only on weapon messages.
    /// </summary>
    public void MessageCallbackHandler(string route, object msg)
    {
        if (route == Constant.MSG_UPDATE_GOLD)
        {
            UpdateGold();
        }
        else if (route == Constant.MSG_UPDATE_DIAMOND)
        {
            UpdateDiamond();
        }
        else if (route == Constant.MSG_UPDATE_CUR_TASK)
        {
            UpdateCurTask();
        }
        else if(route == Constant.MSG_UPDATE_TALENT_POINTS)
        {
            UpdateTalentPoint();
        }
        else if(route == Constant.MSG_UPDATE_POWER)
        {
            ;
        }
        else if(route == Constant.MSG_UPDATE_WEAPON)
        {
            UpdateWeapon();
        }
        else if(route == Constant.MSG_UPDATE_SKILL_LEVEL)
        {
            ;
        }
    }

    private void InitUI()
    {
        UpdateGold();
        UpdateDiamond();
        UpdateWeapon();
        UpdateDownTime();
        UpdateCurTask();
        InitJoytick();
        
        // The scene name alone decides which menu roots are shown and which background music
        // plays. Any scene other than tutorial or home counts as battle.
        var curSceneName = SceneManager.GetActiveScene().name;
        if (curSceneName == Constant.TUTORIAL_SCENE_NAME)       // 新手引导
        {
            mSkillMenuRoot.SetActive(false);
            mBattleMenuRoot.SetActive(false);
            mHomeMenuRoot.SetActive(false);
            AudioManager.Instance.PlayBgMusic("Sound/BattleBgm");
        }
        else if (curSceneName == Constant.HOME_SCENE_NAME)   // 游戏首页
        {
            mSkillMenuRoot.SetActive(true);
            mBattleMenuRoot.SetActive(false);
            mHomeMenuRoot.SetActive(true);
            AudioManager.Instance.PlayBgMusic("Sound/HomeBgm");
        }
        else
        {
            mSkillMenuRoot.SetActive(true);
            mBattleMenuRoot.SetActive(true);
            mHomeMenuRoot.SetActive(false);
            AudioManager.Instance.PlayBgMusic("Sound/BattleBgm");
            // 记录开始时间
            mStartTaskTime = Utils.TimestampNow();
        }
    }

    // 更新金币
    private void UpdateGold()
    {
        mGold.text = UserModel.Instance.mGold.ToString();
    }

    // 更新钻石
    private void UpdateDiamond()
    {
        mDiamond.text = UserModel.Instance.mDiamond.ToString();
    }

    // 更新加成金币
    private void UpdateAddGold()
    {
        ;
    }
    
    //更新玩家的战力
    private void UpdatePlayerPower()
    {
        // Each one-second tick adds 50 with no condition, so Power grows for as long as this HUD
        // exists.
        mSelfPlayerCtrl.Power += 50;
    }

    // 更新倒计时
    private void UpdateDownTime()
    {
        // The label is shown only when the entered scene type is Adventure, but its text is still
        // written on every tick.
        mDownTime.transform.gameObject.SetActive(GameModel.Instance.mEnterSceneType == BattleSceneType.Adventure);
        
        // A negative countdown is clamped to zero on GameManager itself, so for example -3 is
        // stored and shown as "0s".
        if (GameManager.Instance.mCountDownTime <= 0) GameManager.Instance.mCountDownTime = 0;
        mDownTime.text = GameManager.Instance.mCountDownTime.ToString() + "s";
    }

    // 更新玩家生命值
    private void UpdateRoleHp()
    {
        // A dead player gets an empty bar without the attributes being read.
        if (BattleContext.Instance.mPlayerUnit.mIsDead)
        {
            mRoleHp.fillAmount = 0;
            return;
        }
        int hp = BattleContext.Instance.mPlayerUnit.mAttributeComponent[AttributeType.Hp];
        int maxHp = BattleContext.Instance.mPlayerUnit.mAttributeComponent[AttributeType.MaxHP];
        // The float cast keeps the ratio fractional. For example, hp 30 with maxHp 120 gives 0.25.
        mRoleHp.fillAmount = (hp*1.0f) / maxHp;
    }

    /// <summary>
    /// 更新技能CD
    /// </summary>
    private void UpdateSkillCD()
    {
        for (var i = 0; i < mSkillLockeds.Length; i++)
        {
            // For each slot, look up the equipped skill ID and scan the player's skill list for
            // the entry with that ID. A slot with no match keeps its previous fill.
            var skillID = UserModel.Instance.GetCurSkillID(i);
            foreach (var skill in BattleContext.Instance.mPlayerUnit.mSkillList)
            {
                if (skill.mSkillData.Id == skillID)
                {
                    float curCD = skill.mCooldownTime;
                    float fullCD = skill.mSkillData.ColdTime;
                    // The fill is mCooldownTime over ColdTime, so 2.5 of 10 gives 0.25. A ColdTime
                    // of zero or less yields 0 instead of a division. ButtonClick treats 0 or less
                    // as ready.
                    mSkillLockeds[i].fillAmount = fullCD <= 0 ? 0 : curCD / fullCD;
                }
            }
        }
    }

    /// <summary>
    /// 更新当前武器信息
    /// </summary>
    private void UpdateWeapon()
    {
        var curweaponID = UserModel.Instance.mCurWearWeaponID;
        // A dictionary keyed by skill ID for the worn weapon. Slots are filled 0, 1, … in
        // enumeration order.
        SerializableDictionary<string, int> skillIDList = UserModel.Instance.mWeapons[curweaponID];
        var index = 0;
        foreach (var kv in skillIDList)
        {
            var skillData = StaticDataInterface.SkillInfo.GetData(kv.Key);
            mSkillNames[index].text = skillData.Name;
            mSkillIcons[index].sprite = skillData.SkillIcon;
            mSkillIcons[index].SetNativeSize();
            index++;
        }

        var weaponData = StaticDataInterface.WeaponInfo.GetData(curweaponID);
        mWeaponName.text = weaponData.Name;
        // The weapon ID "TaiDao" selects sprite aem_1, and every other weapon uses aem_3.
        if (weaponData.Id == "TaiDao")
        {
            UnityHelper.UpdateSprite(Constant.res_weapon_path + "aem_1", mWeapinIcon);
        }
        else
        {
            UnityHelper.UpdateSprite(Constant.res_weapon_path + "aem_3", mWeapinIcon);
        }
        mWeapinIcon.SetNativeSize();
    }
    
    /// <summary>
    /// 更新技能书的技能
    /// </summary>
    private void UpdateSkillLibrary()
    {
        // With no skill books the method returns before anything else, so mSkillLibraryCD also
        // stops counting down.
        if (UserModel.Instance.mSkillBookCount <= 0) return;
        var skillLibrary = StaticDataInterface.SkillLibrary.GetSkillDatasByID(UserModel.Instance.mSkillLibraryLevel);
        // Points added per tick equal AddSkillPoint times the book count. For example, 2 × 3 gives
        // 6.
        var addSkillPoint = skillLibrary.AddSkillPoint * UserModel.Instance.mSkillBookCount;
        // The total is capped at MaxSkillPoint. For example, 95 plus 6 with a max of 100 becomes
        // 100. Once the total reaches the max, it is left unchanged.
        if (UserModel.Instance.mGrandTotalSkillPoint < skillLibrary.MaxSkillPoint)
        {
            if (UserModel.Instance.mGrandTotalSkillPoint + addSkillPoint > skillLibrary.MaxSkillPoint)
            {
                UserModel.Instance.mGrandTotalSkillPoint = skillLibrary.MaxSkillPoint;
            }
            else
            {
                UserModel.Instance.mGrandTotalSkillPoint += addSkillPoint;
            }
        }
        // Counts down by one per tick and stops at zero.
        if(UserModel.Instance.mSkillLibraryCD > 0) UserModel.Instance.mSkillLibraryCD--;
    }
    
    /// <summary>
    /// 更新玩家任务信息
    /// </summary>
    private void UpdateCurTask()
    {
        // With no task ID only the name text changes, and the icon and stage label keep whatever
        // they showed before.
        if(string.IsNullOrEmpty(UserModel.Instance.mCurTaskId))
        {
            mTaskName.text = "当前无任务";
            return;
        }
        var curTaskData = StaticDataInterface.Tasks.GetTaskDatasByID(UserModel.Instance.mCurTaskId);
        UnityHelper.UpdateSprite(Constant.res_task_path + curTaskData.Icon, mTaskIcon);
        mTaskIcon.SetNativeSize();
        mTaskName.text = curTaskData.Name;
        // The stage is shown 1-based, so mCurTaskIndex 0 displays as stage 1.
        TaskChildIndex.text = "阶段 " + (UserModel.Instance.mCurTaskIndex + 1);
    }
    
    /// <summary>
    /// 更新玩家天赋信息
    /// </summary>
    private void UpdateTalentPoint()
    {
        ;
    }

    // 关闭方向控制器
    public void DisableJoytick()
    {
        // Movement is stopped before the joystick is hidden, so the player does not keep the last
        // drag direction.
        mSelfPlayerCtrl.PlayerStopMove();
        mJoystickCtrl.ShowTransform(false);
    }

    private bool IsCameraMoveing()
    {
        return mSelfPlayerCtrl.mIsMoveCamera;
    }

    public void ShowTutorialTip(GameInteractiveSwitch interactiveSwitch)
    {
        mTutorialCtrl.ShowTutorial(interactiveSwitch);
    }

    private void CheckTutorialMove()
    {
        // The Move step is completed once at least 800 has elapsed on Utils.TimestampNow since the
        // last press. This happens only while a tutorial runs with Tutorial_Move as its current
        // switch, and it is checked every frame.
        if (mTutorialMoveTime <= 0) return;
        if(!mTutorialCtrl.mIsTutorialing) return;
        if(mTutorialCtrl.mCurInteractiveSwitch != GameInteractiveSwitch.Tutorial_Move) return;
        // 检测时间
        if (Utils.TimestampNow() - mTutorialMoveTime < 800) return;
        mTutorialCtrl.CompleteTutorial(PlayerOperator.Move);
    }
    
    // 初始化虚拟摇杆
    private void InitJoytick()
    {
        // The joystick is cloned from the prefab under mJoystickRoot, reset to local origin and
        // unit scale, and starts hidden.
        GameObject joystcikInstance = GameObject.Instantiate(mJoystickWidget);
        joystcikInstance.transform.SetParent(mJoystickRoot);
        joystcikInstance.transform.localPosition = Vector3.zero;
        joystcikInstance.transform.localScale = Vector3.one;
        mJoystickCtrl = joystcikInstance.GetComponent<JoystickController>();
        mJoystickCtrl.ShowTransform(false);

        mJoystickCtrl.OnValueChanged.AddListener((Vector2 v) =>
        {
            ;
        });

        mJoystickCtrl.OnPointerDown.AddListener((Vector2 v) =>
        {
            if (IsCameraMoveing()) return;
            // The press time feeds CheckTutorialMove. Presses made while the camera moves are
            // ignored entirely.
            mTutorialMoveTime = Utils.TimestampNow();
            mJoystickCtrl.ShowTransform(true);
        });

        mJoystickCtrl.OnPointDrag.AddListener((Vector2 v) =>
        {
            if (IsCameraMoveing()) return;
            // Movement happens only for a non-zero vector. During a tutorial the Move operation
            // must also be allowed, and the player controller must report that moving is enabled.
            if(v.magnitude == 0) return;
            if (mTutorialCtrl.mIsTutorialing && !mTutorialCtrl.IsCanExecTutorial(PlayerOperator.Move))
            {
                return;
            }
            if(!mSelfPlayerCtrl.IsEnableMove()) return;
            mSelfPlayerCtrl.PlayerMove(v);
        });

        mJoystickCtrl.OnPointerUp.AddListener((Vector2 v) =>
        {
            if (IsCameraMoveing()) return;
            
            mJoystickCtrl.ShowTransform(false);
            // The order matters. A hold longer than 300 ends a move and never blinks or attacks.
            // Otherwise mIsBlink selects a blink toward v, and any remaining short tap becomes an
            // attack.
            if (mJoystickCtrl.mHoldTime > 300) // 落回起点
            {
                mSelfPlayerCtrl.PlayerStopMove();
                mJoystickCtrl.ShowTransform(false);
                // The Move step is reported on every long hold, without checking whether a
                // tutorial is running.
                mTutorialCtrl.CompleteTutorial(PlayerOperator.Move);
            }
            else if (mJoystickCtrl.mIsBlink)      // 闪现
            {
                //是否是正在释放技能中,并且处于新手引导中 
                if (mTutorialCtrl.mIsTutorialing && !mTutorialCtrl.IsCanExecTutorial(PlayerOperator.Blink))
                {
                    return;
                }
                mSelfPlayerCtrl.PlayerBlink(v);
                mTutorialCtrl.CompleteTutorial(PlayerOperator.Blink);
            }
            else                                                    // 自动追逐敌人并攻击
            {
                if (mTutorialCtrl.mIsTutorialing && !mTutorialCtrl.IsCanExecTutorial(PlayerOperator.Attack))
                {
                    return;
                }
                mSelfPlayerCtrl.PlayerAttack();
                mTutorialCtrl.CompleteTutorial(PlayerOperator.Attack);
                // 移动摄像机的旋转
                MessageManager.GetInstance().EmitMessage(Constant.MSG_INTERACTIVE_SWITCH);
            }
        });
    }

    /// <summary>
    /// Dispatches on the button's parameter string; unknown strings do nothing.
    /// </summary>
    public void ButtonClick(string parameter)
    {
        switch (parameter)
        {
            case "talent":      //天赋
                DialogManager.Instance.CreateDialog("UI/PlayerInfo/PlayerInfoDialog");
                break;
            case "weapon":          
                DialogManager.Instance.CreateDialog("UI/Weapon/WeaponDialog");
                break;
            case "furnish":          
                DialogManager.Instance.CreateDialog("UI/Furnishing/FurnishingDialog");
                break;
            case "task":
                DialogManager.Instance.CreateDialog("UI/Task/TaskDialog");  
                break;
            case "Home":            // 回城
                // Only the confirm callback leaves for the home scene, and cancelling keeps the
                // player in the current scene.
                DialogManager.Instance.AddPopDialog("确定要放弃任务吗？", () =>
                {
                    GameFunction.EnterHomeScene();
                }, () =>
                {
                    ;
                });
                break;
            case "skill1":                        // 技能1
                // 如果是未完成新手引导的，执行新手引导
                if (!UserModel.Instance.mIsFinishTutorial)
                {
                    mTutorialCtrl.CompleteTutorial(PlayerOperator.ReleaseSkill);
                }
                // A fill of zero or less means UpdateSkillCD found the cooldown finished, so the
                // skill in slot 0 is released.
                if (mSkillLockeds[0].fillAmount  <= 0)
                {
                    mSelfPlayerCtrl.ReleaseSKill(UserModel.Instance.GetCurSkillID(0));
                }
                break;
            case "skill2":                        // 技能2
                // 如果是未完成新手引导的，执行新手引导
                if (!UserModel.Instance.mIsFinishTutorial)
                {
                    mTutorialCtrl.CompleteTutorial(PlayerOperator.ReleaseSkill);
                }
                // Same readiness test as skill1, applied to slot 1.
                if (mSkillLockeds[1].fillAmount  <= 0)
                {
                    mSelfPlayerCtrl.ReleaseSKill(UserModel.Instance.GetCurSkillID(1));
                }
                break;
        }
    }

}
