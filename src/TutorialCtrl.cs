/*
 * Runs the in-battle tutorial steps for move, attack, blink and skill release. ShowTutorial opens
 * one step's overlay and disables the joystick. While that step is current, IsCanExecTutorial lets
 * only the matching player action through, and CompleteTutorial closes the step once that action
 * is reported. The state lives in mIsTutorialing and mCurInteractiveSwitch, and only one step is
 * open at a time.
 */
using UnityEngine;

public class TutorialCtrl : MonoBehaviour
{
    /// <summary> 移动新手引导 </summary>
    public GameObject mTutorialMove;
    /// <summary> 攻击新手引导 </summary>
    public GameObject mTutorialAttack;
    /// <summary> 闪现引导 </summary>
    public GameObject mTutorialBlink;
    /// <summary> 释放技能引导 </summary>
    public GameObject mTutorialReleaseSkill;
    /// <summary> 技能按钮引导 </summary>
    public GameObject mSkillButtonRoot;
    public GameUiController mUiCtrl;
    public SelfPlayerController mSelfPlayerCtrl;
    /// <summary> 正在进行教学 </summary>
    public bool mIsTutorialing;
    public GameInteractiveSwitch mCurInteractiveSwitch;


    private void Start()
    {

    }

    private void Update()
    {
        
    }

    //显示新手引导
    public void ShowTutorial(GameInteractiveSwitch interactiveSwitch)
    {
        // A step already open blocks any new one, even of another kind.
        if (mIsTutorialing)
        {
            return;
        }
        // Recorded before the switch, so an unknown value also becomes current while
        // mIsTutorialing stays false.
        mCurInteractiveSwitch = interactiveSwitch;
        switch (interactiveSwitch)
        {
            //移动引导
            case GameInteractiveSwitch.Tutorial_Move:
                mUiCtrl.DisableJoytick();
                mIsTutorialing = true;
                mTutorialMove.SetActive(true);
                break;
            //攻击引导
            case GameInteractiveSwitch.Tutorial_Attack:
                mUiCtrl.DisableJoytick();
                mIsTutorialing = true;
                mTutorialAttack.SetActive(true);
                break;
            //闪现引导
            case  GameInteractiveSwitch.Tutorial_Blink:
                mUiCtrl.DisableJoytick();
                mIsTutorialing = true;
                mTutorialBlink.SetActive(true);
                break;
            case GameInteractiveSwitch.Tutorial_ReleaseSkill:
                mUiCtrl.DisableJoytick();
                mIsTutorialing = true;
                mTutorialReleaseSkill.SetActive(true);
                // The skill step also reveals the skill buttons. Completing it hides only
                // mTutorialReleaseSkill.
                mSkillButtonRoot.SetActive(true);
                break;
            default:
                break;
        }
    }

    //当前引导中是否可以执行该操作
    public bool IsCanExecTutorial(PlayerOperator pOperator)
    {
        // Allowed by default: any switch other than the four steps, None included, lets every
        // action through. This check reads mCurInteractiveSwitch only, not mIsTutorialing.
        bool isCan = true;
        if (mCurInteractiveSwitch == GameInteractiveSwitch.Tutorial_Attack)
        {
            if (pOperator != PlayerOperator.Attack)
            {
                isCan = false;
            }
        }
        else if (mCurInteractiveSwitch == GameInteractiveSwitch.Tutorial_Move)
        {
            if (pOperator != PlayerOperator.Move)
            {
                isCan = false;
            }
        }
        else if (mCurInteractiveSwitch == GameInteractiveSwitch.Tutorial_Blink)
        {
            if (pOperator != PlayerOperator.Blink)
            {
                isCan = false;
            }
        }
        else if (mCurInteractiveSwitch == GameInteractiveSwitch.Tutorial_ReleaseSkill)
        {
            if (pOperator != PlayerOperator.ReleaseSkill)
            {
                isCan = false;
            }
        }
        if (!isCan)
        {
            mUiCtrl.DisableJoytick();
        }
        return isCan;
    }

    //完成新手引导
    public void CompleteTutorial(PlayerOperator pOperator)
    {
        // Nothing completes unless a step is open, and an action that does not match leaves the
        // step open.
        if (!mIsTutorialing)
        {
            return;
        }
        if (mCurInteractiveSwitch == GameInteractiveSwitch.Tutorial_Attack)
        {
            if (pOperator != PlayerOperator.Attack)
            {
                return;
            }
            // Clearing the flag and resetting the switch to None lets the next ShowTutorial
            // proceed and makes IsCanExecTutorial allow every action again.
            mIsTutorialing = false;
            mTutorialAttack.SetActive(false);
            mCurInteractiveSwitch = GameInteractiveSwitch.None;
        }
        else if(mCurInteractiveSwitch == GameInteractiveSwitch.Tutorial_Move)
        {
            if (pOperator != PlayerOperator.Move)
            {
                return;
            }
            mIsTutorialing = false;
            mTutorialMove.SetActive(false);
            mCurInteractiveSwitch = GameInteractiveSwitch.None;
        }
        else if(mCurInteractiveSwitch == GameInteractiveSwitch.Tutorial_Blink)
        {
            if (pOperator != PlayerOperator.Blink)
            {
                return;
            }
            mIsTutorialing = false;
            mTutorialBlink.SetActive(false);
            mCurInteractiveSwitch = GameInteractiveSwitch.None;
        }
        else if (mCurInteractiveSwitch == GameInteractiveSwitch.Tutorial_ReleaseSkill)
        {
            if (pOperator != PlayerOperator.ReleaseSkill)
            {
                return;
            }
            mIsTutorialing = false;
            mTutorialReleaseSkill.SetActive(false);
            mCurInteractiveSwitch = GameInteractiveSwitch.None;
        }
        
    }
    
    
}
