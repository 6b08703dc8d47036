using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Common
{
    public static class Helper
    {
        /// <summary>
        /// The direction's angle in radians, clockwise from up.
        /// </summary>
        public static float GetDirectionVectorAngle(Vector2 direction)
        {
            return Mathf.Atan2(direction.x, direction.y);
        }

        public static Vector2 GetDirectionVector(float angle)
        {
            return new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
        }

        /// <summary>
        /// A bounds of zero size is empty, so it adds nothing to the union.
        /// </summary>
        public static Bounds BoundsUnion(Bounds a, Bounds b)
        {
            if (a.size == Vector3.zero)
            {
                return b;
            }

            if (b.size != Vector3.zero)
            {
                a.Encapsulate(b);
            }

            return a;
        }

        public static Rect GetRectFromBounds(Bounds bounds)
        {
            return new Rect(bounds.min.x, bounds.min.y, bounds.size.x, bounds.size.y);
        }

        public static string FormatNumber(float number)
        {
            return ((int)number).ToString(CultureInfo.InvariantCulture);
        }

        public static bool IsTouchOverUI(Touch touch)
        {
            return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(touch.fingerId);
        }

        /// <summary>
        /// The number of week starts between the two dates; negative when to is earlier.
        /// </summary>
        public static int NumberOfWeeks(this DateTime from, DateTime to, DayOfWeek firstDayOfWeek)
        {
            return (int)(StartOfWeek(to, firstDayOfWeek) - StartOfWeek(from, firstDayOfWeek)).TotalDays / 7;
        }

        private static DateTime StartOfWeek(DateTime date, DayOfWeek firstDayOfWeek)
        {
            return date.Date.AddDays(-(((int)date.DayOfWeek - (int)firstDayOfWeek + 7) % 7));
        }
    }
}
