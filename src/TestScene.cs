/*
 * A scene that drives the player from an on-screen joystick. The widget is created under a root
 * and shown only while pressed. Dragging moves the player. On release, a long hold stops movement.
 * A short tap either blinks the player or attacks and broadcasts MSG_INTERACTIVE_SWITCH, the
 * message MapTrapCtrl listens for, so a tap also operates an interactive switch the player is
 * standing in.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class TestScene : MonoBehaviour
{
    public GameObject           mJoystickWidget;
    public GameObject           mJoystickRoot;
    private JoystickController  mJoystickCtrl;

    public SelfPlayerController mPlayerCtrl;

    void Start()
    {
        InitJoytick();
    }

    void Update()
    {
        
    }

    void InitJoytick() {
        GameObject joystick = Instantiate(mJoystickWidget);
        joystick.transform.SetParent(mJoystickRoot.transform);
        joystick.transform.localPosition = Vector3.zero;
        joystick.transform.localScale = Vector3.one;

        mJoystickCtrl = joystick.GetComponent<JoystickController>();
        mJoystickCtrl.ShowTransform(false);

        mJoystickCtrl.OnValueChanged.AddListener(v => {
        });

        mJoystickCtrl.OnPointerDown.AddListener(v => {
            mJoystickCtrl.ShowTransform(true);
        });

        mJoystickCtrl.OnPointDrag.AddListener(v => {
            // Zero-length drag vectors are dropped so that the player is not told to move without
            // a direction.
            if (v.magnitude == 0)
            {
                return;
            }
            mPlayerCtrl.PlayerMove(v);
        });

        mJoystickCtrl.OnPointerUp.AddListener(v => {
            mJoystickCtrl.ShowTransform(false);
            // A hold longer than 300 in mHoldTime's units counts as movement, and releasing it
            // stops the player. Anything shorter is treated as a tap.
            if (mJoystickCtrl.mHoldTime > 300)
            {
                mPlayerCtrl.PlayerStopMove();
                mJoystickCtrl.ShowTransform(false);
            }
            else {
                if (mJoystickCtrl.mIsBlink )
                {
                    // Power is set to 100 before every blink.
                    mPlayerCtrl.Power = 100;
                    mPlayerCtrl.PlayerBlink(v);
                }
                else
                {
                    mPlayerCtrl.PlayerAttack();

                    MessageManager.GetInstance().EmitMessage(Constant.MSG_INTERACTIVE_SWITCH, null);
                }
            }
        });
    }
}
