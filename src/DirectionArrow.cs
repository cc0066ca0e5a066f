/*
 * Points an arrow along the parent joystick's input and hides it on release. Start looks up the
 * joystick and throws if there is none, then subscribes to its value and pointer-up events and
 * hides the arrow; OnDestroy unsubscribes.
 */
using UnityEngine;

public class DirectionArrow: MonoBehaviour
{
    private JoystickController joystick;
    private void Start()
    {
        joystick = GetComponentInParent<JoystickController>();

        if (null == joystick)
        {
            throw new System.InvalidOperationException("The directional arrow is an optional part of the joystick and it relies on the instance of the joystick!");
        }

        joystick.OnPointerUp.AddListener(OnPointerUp);
        joystick.OnValueChanged.AddListener(UpdateDirectionArrow);
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        joystick.OnPointerUp.RemoveListener(OnPointerUp);
        joystick.OnValueChanged.RemoveListener(UpdateDirectionArrow);
    }

    private void UpdateDirectionArrow(Vector2 position)
    {
        if (position.magnitude != 0)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // Vector2.Angle only returns 0 to 180, so the sign of y picks the half-plane: (0, -1)
            // gives 90 times -1, which is -90 degrees.
            float angle = Vector2.Angle(Vector2.right, position) * (position.y > 0 ? 1 : -1);
            transform.localEulerAngles = new Vector3(0, 0, angle);
        }
    }
    private void OnPointerUp(Vector2 pos)
    {
        gameObject.SetActive(false);
    }
}
