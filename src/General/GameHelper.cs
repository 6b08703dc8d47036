using UnityEngine;

namespace Assets.Scripts.General
{
    internal static class GameHelper
    {
        /// <summary>
        /// Area 10 gives mass 0.01 and diameter about 3.57.
        /// </summary>
        public static void GetCellProperties(float area, out float mass, out float diameter)
        {
            mass = area / 1000; // We dont care about the game being realistic or not
            diameter = Mathf.Sqrt(area / Mathf.PI) * 2.0f;
        }
    }
}
