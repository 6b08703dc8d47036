/*
 * Shows a virtual joystick only while a finger holds it. Start hides it, and each Update scans the
 * current touches: a new touch that Helper.IsTouchOverUI does not report as over UI shows it, and
 * the end or cancel of that same finger hides it. JoystickPosition passes the joystick's value
 * through only while it is visible and gives Vector2.zero otherwise.
 */
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Components
{
    internal class JoystickManager : Photon.MonoBehaviour
    {
        public UltimateJoystick Joystick;
        public float HoldDuration = 0.15f;

        private float _touchHold;
        private Touch joystickTouch;

        public Vector2 JoystickPosition
        {
            get
            {
                if (Joystick.IsVisible)
                {
                    return Joystick.JoystickPosition;
                }
                return Vector2.zero;
            }
        }

        public void Start()
        {
            Joystick.IsVisible = false;
        }

        public void Update()
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (Joystick.IsVisible)
                {
                    // Only the fingerId of the stored touch is compared, because Touch is a struct
                    // copied at the moment the finger went down.
                    if (touch.fingerId == joystickTouch.fingerId &&
                        (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
                    {
                        Joystick.IsVisible = false;
                        break;
                    }
                }
                else
                {
                    if (touch.phase == TouchPhase.Began && !Helper.IsTouchOverUI(touch))
                    {
                        joystickTouch = touch;
                        Joystick.IsVisible = true;
                        // Breaking after a change allows at most one show or hide per frame.
                        break;
                    }
                }
            }
        }
    }
}
