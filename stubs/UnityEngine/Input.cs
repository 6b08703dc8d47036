// Stand-in for Unity's UnityEngine input (Input, Touch, TouchPhase, Screen): touches set by the host, the mouse simulated from them as on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    /// <summary>
    /// Carries only finger, phase and position, while Unity's Touch also has fields such as
    /// deltaPosition and tapCount.
    /// </summary>
    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        private static readonly List<Touch> _touches = new List<Touch>();

        public static int touchCount => _touches.Count;

        public static Vector3 mousePosition => _touches.Count > 0 ? (Vector3)_touches[0].position : Vector3.zero;

        public static Touch GetTouch(int index) => _touches[index];

        public static bool GetMouseButton(int button) => button == 0 && _touches.Exists(t => t.phase != TouchPhase.Ended);

        public static bool GetMouseButtonDown(int button) => button == 0 && _touches.Count > 0 && _touches[0].phase == TouchPhase.Began;

        public static void SetTouch(int fingerId, Vector2 position)
        {
            int i = _touches.FindIndex(t => t.fingerId == fingerId);
            if (i < 0)
            {
                _touches.Add(new Touch { fingerId = fingerId, phase = TouchPhase.Began, position = position });
                return;
            }
            Touch touch = _touches[i];
            touch.phase = touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Ended ? TouchPhase.Began : TouchPhase.Moved;
            touch.position = position;
            _touches[i] = touch;
        }

        public static void EndTouch(int fingerId)
        {
            int i = _touches.FindIndex(t => t.fingerId == fingerId);
            if (i >= 0)
            {
                Touch touch = _touches[i];
                touch.phase = TouchPhase.Ended;
                _touches[i] = touch;
            }
        }

        internal static void EndFrame()
        {
            _touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < _touches.Count; i++)
            {
                Touch touch = _touches[i];
                touch.phase = TouchPhase.Stationary;
                _touches[i] = touch;
            }
        }

        internal static void Reset()
        {
            _touches.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, whereas Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }
}
