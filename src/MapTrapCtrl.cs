/*
 * A trap that hurts the player while its status is Open. The status changes in two ways: on a
 * fixed cycle for Loop traps, or whenever one of its child switches changes value. At start it
 * gathers the MapSwitchTriggerCtrl children and keeps a snapshot of their values; UpdateTrap
 * compares against that snapshot before toggling. A toggle may be delayed, may pan the camera to
 * the trap first, and may schedule a reset that flips every switch back. The three action IDs act
 * as pending-operation flags (-1 means none), and both this class and its switches check them
 * before acting. Subclasses draw the trap by overriding UpdateTrapSprite.
 */
using System.Collections.Generic;
using UnityEngine;
using SydaVan;

public class MapTrapCtrl : CustomBehaviour, IMessageHandler
{
    public int                              mHurt = 9999;                                                    // 造成的伤害值   
    public TrapStatus                       mTrapStatus;                                                    // 当前是否开启
    public TrapTriggerType                  mTriggerType;                                                   // 触发类型
    public float                            mIntervalTimeA = 2f;                                            // 周期时间A
    public float                            mIntervalTimeB = 2f;                                            // 周期时间B
    public float                            mDelayTime = 0;                                                 // 延迟时间

    public bool                             mIsMoveCamera = false;
    public bool                             mEachEnterChange = false;                                       // 每次进入是否都改表值

    public bool                             mExitChange = false;                                            // 离开时是否改变翻转开关值

    public bool                             mIsOnlyPlayerTrigger = true;                                    // NormalSwitch触发时是否是只有主角触发才会变化

    public bool                             mIsDelayTimeTrigger = false;                                    // 是否是延迟触发
    public float                            mDelayTriggerTime = 0;                                          // 延迟触发时间
    public bool                             mIsReset = false;                                               // 是否是重置
    public float                            mDelayResetTime = 0;                                            // 重置时间

    [Space(50)]
    public Transform                        mSpritesRoot;

    public Transform                        mTriggersRoot;

    public bool                             mIsChanging = false;                                            // 是否正在改变中
    public bool                             mIsWaitingInteractive = false;                                  // 是否正在等待交互

    /// <summary>
    /// Each ID holds a scheduler handle while its callback is pending and goes back to -1 when the
    /// callback runs.
    /// </summary>
    public long                             mDelayTriggerActionID;
    public long                             mResetActionMoveCameraID;
    public long                             mResetActionID;
    private List<MapSwitchTriggerCtrl>      mSwitchTriggers = new List<MapSwitchTriggerCtrl>();
    /// <summary>
    /// The last switch values seen, kept parallel by index to mSwitchTriggers.
    /// </summary>
    private List<bool>                      mSwitchValue = new List<bool>();

    private bool IsLoop {
        get { return mTriggerType == TrapTriggerType.Loop; }
    }

    private bool IsSwitchTrigger {
        get { return mTriggerType == TrapTriggerType.NormalSwitch; }
    }

    private bool IsCanDelay {
        get { return IsSwitchTrigger && mIsDelayTimeTrigger; }
    }

    private bool IsCanRest {
        get { return IsSwitchTrigger && mIsReset; }
    }

    public virtual void Start()
    {
        if (mTriggerType == TrapTriggerType.Interactive) {
            MessageManager.GetInstance().AddListener(Constant.MSG_INTERACTIVE_SWITCH, this);
        }

        // The IDs are set before InitUi so that switches stop treating the trap as busy from this
        // point on.
        mDelayTriggerActionID = -1;
        mResetActionMoveCameraID = -1;
        mResetActionID = -1;

        InitUi();
    }

    public void MessageCallbackHandler(string route, object msg) {
        if (route == Constant.MSG_INTERACTIVE_SWITCH) {
            // The message only acts while a player is standing in one of this trap's Interactive
            // switches. It then flips every switch as a player action.
            if (mIsWaitingInteractive) {
                for (int i = 0; i < mSwitchTriggers.Count; i++)
                {
                    mSwitchTriggers[i].TriggerSwitch(true);
                }
            }
        }
    }

    private void InitUi() { 
        for (int i = 0; i < mTriggersRoot.childCount; i++)
        {
            MapSwitchTriggerCtrl switchTrigger = mTriggersRoot.GetChild(i).GetComponent<MapSwitchTriggerCtrl>();
            // Children without a switch component are skipped, so the two lists stay aligned with
            // each other but not with child indices.
            if (switchTrigger == null) continue;
            switchTrigger.InitSwitch(this);

            mSwitchTriggers.Add(switchTrigger);
            mSwitchValue.Add(switchTrigger.mCurSwitchValue);
        }

        // The sprite is drawn once so that it matches the status set in the editor.
        UpdateTrapSprite();

        switch (mTriggerType)
        {
            case TrapTriggerType.None:
                break;
            case TrapTriggerType.Loop:
                LoopTrap();
                break;
            default:
                break;
        }
    }

    public void UpdateTrap(bool isInitiative) {
        // A call with no real value change is a no-op. The snapshot is also brought up to date
        // here.
        if (CheckSwitchIsChange() == false) return;

        var delay = mIsDelayTimeTrigger ? mDelayTriggerTime : 0;
        // The delay applies only to player actions. Example: with mDelayTriggerTime 1.5, a player
        // flip toggles after 1.5 s, while a reset flip is scheduled at 0.
        delay = isInitiative ? delay : 0;
        mDelayTriggerActionID = StartSchedulerOnce(() => {
            // The ID must be cleared before TriggerTrap runs, because TriggerTrap refuses to act
            // while it is not -1.
            mDelayTriggerActionID = -1;
            TriggerTrap(isInitiative);
        }, delay);
    }

    // 周期性地陷阱
    void LoopTrap()
    {
        float intervalTime = mIntervalTimeA;
        StartSchedulerOnce(() => {
            // The counter drops by one on each scheduler tick, so the A and B times count ticks.
            // Example: with A=2 and B=2, the trap stays closed for two ticks, is open for two
            // ticks, and repeats. The first countdown always uses A, whatever the starting status.
            StartScheduler(() => {
                intervalTime--;
                if (intervalTime <= 0)
                {
                    if (mTrapStatus == TrapStatus.Close)
                    {
                        mTrapStatus = TrapStatus.Open;
                        intervalTime = mIntervalTimeB;
                    }
                    else
                    {
                        mTrapStatus = TrapStatus.Close;
                        intervalTime = mIntervalTimeA;
                    }
                    UpdateTrapSprite();
                }
                
            }, 1, -1);
        }, mDelayTime);
    }

    protected override void Update()
    {
        base.Update();
    }

    private void MoveCamera(System.Action insertCallBack, System.Action endCallBack) {
        // The player's flag is set before the pan starts. The status toggle is passed as
        // insertCallBack so that it happens during the camera move.
        GameUiController.Instance.mSelfPlayerCtrl.mIsMoveCamera = true;
        GameUiController.Instance.mSelfPlayerCtrl.MoveCamera(mSpritesRoot.transform.position, insertCallBack, endCallBack);
    }

    private bool CheckSwitchIsChange() {
        bool isChange = false;
        for (int i = 0; i < mSwitchTriggers.Count; i++) {
            // The loop does not stop at the first difference, so every changed entry is copied
            // into the snapshot.
            if(mSwitchTriggers[i].mCurSwitchValue != mSwitchValue[i]) {
                isChange = true;
                mSwitchValue[i] = mSwitchTriggers[i].mCurSwitchValue;
            }
        }

        return isChange;
    }

    private void ResetSwitchValue() { 
        for (int i = 0; i < mSwitchTriggers.Count; i++)
        {
            // Each switch flips back with isInitiative false, so the UpdateTrap this causes has no
            // delay, no camera pan and no further reset. This keeps resets from looping.
            mSwitchTriggers[i].ResetSwitchValue();
        }
    }

    /// <summary>
    /// isInitiative gates both the camera pan and the reset.
    /// </summary>
    void TriggerTrap(bool isInitiative)
    {
        if (mResetActionMoveCameraID != -1 || mResetActionID != -1 || mDelayTriggerActionID != -1)
        {
            return;
        }

        mIsChanging = true;

        // Clearing the schedulers stops any Loop cycling before the switch takes control of the
        // status.
        RemoveAllScheduler();

        if (mIsMoveCamera && isInitiative)
        {
            MoveCamera(() =>
            {
                mTrapStatus = mTrapStatus == TrapStatus.Close ? TrapStatus.Open : TrapStatus.Close;
                UpdateTrapSprite();
            }, () =>{
                    // mIsChanging stays true until the pan ends, so switches ignore contact for
                    // the whole camera move.
                    mIsChanging = false;

                    if (mIsReset && isInitiative)
                    {
                        mResetActionMoveCameraID = StartSchedulerOnce(() =>
                        {
                            mResetActionMoveCameraID = -1;
                            ResetSwitchValue();
                            RemoveAllScheduler();
                        }, mDelayResetTime);
                    }
                });
            return;
        }
        else {
            mTrapStatus = mTrapStatus == TrapStatus.Close ? TrapStatus.Open : TrapStatus.Close;
            var animTime = UpdateTrapSprite();
            mIsChanging = false;
            
            if (mIsReset && isInitiative)
            {
                mResetActionID = StartSchedulerOnce(() =>
                {
                    mResetActionID = -1;
                    ResetSwitchValue();
                    // Without a camera pan, the reset waits mDelayResetTime plus the animation
                    // length returned by UpdateTrapSprite. Example: a 2 s reset delay and a 0.5 s
                    // animation give 2.5 s.
                    RemoveAllScheduler();
                }, mDelayResetTime + animTime);
            }
        }
        
    }

    /// <summary>
    /// The base version draws nothing and reports a 0 s animation. Overrides return the time
    /// TriggerTrap adds to the reset delay.
    /// </summary>
    public virtual float UpdateTrapSprite()
    {
        return 0;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (mTrapStatus == TrapStatus.Close) return;

        // Damage grows with difficulty and is truncated to an int. Example: mHurt 10, coefficient
        // 1.5, level 2 gives 10 × 2.25 = 22.5, which becomes 22.
        var newHurt = (int)(mHurt * Mathf.Pow(GameManager.Instance.mDifficultLevelCoefficient, GameManager.Instance.mDifficultLevel));

        if (collision.tag == Constant.TAG_PLAYER)
        {
            GameManager.Instance.mPlayerUnit.mAttributeComponent.AddHP(-newHurt);
        }
        else if (collision.tag == Constant.TAG_ENEMY)
        {

        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        // The same damage is applied again on every stay callback for as long as the player
        // overlaps an open trap.
        if (mTrapStatus == TrapStatus.Close) return;

        var newHurt = (int)(mHurt * Mathf.Pow(GameManager.Instance.mDifficultLevelCoefficient, GameManager.Instance.mDifficultLevel));

        if (collision.tag == Constant.TAG_PLAYER)
        {
            GameManager.Instance.mPlayerUnit.mAttributeComponent.AddHP(-newHurt);
        }
        else if (collision.tag == Constant.TAG_ENEMY)
        {

        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == Constant.TAG_PLAYER)
        {

        }
    }
}
