/*
 * Trigger area that tells the player controller which interactive switch the player stands in.
 * Leaving clears the switch only if it is still this area's, so leaving one of two overlapping
 * areas keeps the other area's switch.
 */
using UnityEngine;

/// <summary>
/// 交互点：玩家站在范围内时设置mGameSwitch，点击攻击时打开对应的界面或引导；离开时清除
/// </summary>
public class InteractiveSwitchCtrl : MonoBehaviour
{
    public GameInteractiveSwitch mSwitch;
    public SelfPlayerController mSelfPlayerCtrl;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == Constant.TAG_PLAYER)
        {
            mSelfPlayerCtrl.mGameSwitch = mSwitch;
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == Constant.TAG_PLAYER && mSelfPlayerCtrl.mGameSwitch == mSwitch)
        {
            mSelfPlayerCtrl.mGameSwitch = GameInteractiveSwitch.None;
        }
    }
}
