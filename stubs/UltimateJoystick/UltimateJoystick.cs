// Stand-in for the UltimateJoystick asset (an on-screen joystick UI control): anchored where the finger
// that began as it was shown touched, it gives that finger's offset over a 100-pixel radius.
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
    private const float Radius = 100;

    private bool _visible;
    private int _fingerId = -1;
    private Vector2 _anchor;

    public bool IsVisible
    {
        get { return _visible; }
        set
        {
            _visible = value;
            _fingerId = -1;
            if (value)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Began)
                    {
                        _fingerId = touch.fingerId;
                        _anchor = touch.position;
                        break;
                    }
                }
            }
        }
    }

    public Vector2 JoystickPosition
    {
        get
        {
            if (_visible)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.fingerId == _fingerId)
                    {
                        return Vector2.ClampMagnitude((touch.position - _anchor) / Radius, 1);
                    }
                }
            }
            return Vector2.zero;
        }
    }
}
