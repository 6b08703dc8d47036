/*
 * Plays a shared click sound that is loaded once from Resources, and does nothing if the clip is
 * missing.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
    public static class Click
    {
        private readonly static AudioClip _click;

        static Click()
        {
            _click = Resources.Load<AudioClip>("Click");
        }

        public static void Play()
        {
            if (_click != null)
            {
                // Plays the clip at the world origin.
                AudioSource.PlayClipAtPoint(_click, Vector3.zero);
            }
        }
    }
}
