/*
 * Virtual joystick that turns a drag from the press point into a vector scaled by mRadius and
 * clamped to length 1, moves the handle to match, and raises events for press, drag and release.
 * On release it records the hold time and whether the final deflection was large enough to count
 * as a blink.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 虚拟摇杆：按下、拖动、抬起时发出方向（长度0~1）
/// </summary>
public class JoystickController : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [System.Serializable]
    public class JoystickEvent : UnityEvent<Vector2> { }

    public JoystickEvent OnValueChanged = new JoystickEvent();
    public JoystickEvent OnPointerDown = new JoystickEvent();
    public JoystickEvent OnPointDrag = new JoystickEvent();
    public JoystickEvent OnPointerUp = new JoystickEvent();

    /// <summary> 摇杆底座和手柄 </summary>
    public GameObject mBackground;
    public Transform mHandle;
    /// <summary> 手柄最大偏移（像素） </summary>
    public float mRadius = 100;
    /// <summary> 快速滑动超过这个比例算闪现 </summary>
    public float mBlinkThreshold = 0.5f;

    /// <summary> 从按下到抬起的时长（毫秒） </summary>
    public long mHoldTime;
    /// <summary> 是否是快速滑动（闪现） </summary>
    public bool mIsBlink;

    private long mDownTime;
    private Vector2 mDownPosition;
    private Vector2 mValue;

    public void ShowTransform(bool show)
    {
        mBackground.SetActive(show);
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        // TimestampNow is in milliseconds, matching mHoldTime.
        mDownTime = Utils.TimestampNow();
        mDownPosition = eventData.position;
        mIsBlink = false;
        // Each press starts at zero deflection and clears the previous blink result.
        SetValue(Vector2.zero);
        OnPointerDown.Invoke(mValue);
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        // Offsets are measured from the press point, not from the base: with radius 100, a 50px
        // drag gives 0.5 and a 150px drag gives 1.5, which is clamped to 1.
        Vector2 offset = (eventData.position - mDownPosition) / mRadius;
        if (offset.magnitude > 1)
        {
            offset = offset / offset.magnitude;
        }
        SetValue(offset);
        OnValueChanged.Invoke(mValue);
        OnPointDrag.Invoke(mValue);
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        mHoldTime = Utils.TimestampNow() - mDownTime;
        // Decided from the last drag value before the reset below: with threshold 0.5, a release
        // at 0.6 deflection is a blink.
        mIsBlink = mValue.magnitude >= mBlinkThreshold;
        // Listeners get the final deflection; the value and handle reset to zero only after they
        // run.
        OnPointerUp.Invoke(mValue);
        SetValue(Vector2.zero);
    }

    private void SetValue(Vector2 value)
    {
        mValue = value;
        if (mHandle != null)
        {
            // The handle sits at the deflection times mRadius, so full deflection is mRadius
            // pixels from the base.
            mHandle.localPosition = value * mRadius;
        }
    }
}
