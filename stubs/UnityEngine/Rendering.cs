// Stand-in for Unity's UnityEngine rendering and audio (Camera, SpriteRenderer, LineRenderer, AudioClip, AudioSource): a plain replacement that draws and plays nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float aspect = 16f / 9f;
        public float orthographicSize = 5;

        public static Camera main => Engine.Active<Camera>().Find(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class LineRenderer : Component
    {
        private List<Vector3> _positions = new List<Vector3>();

        public void SetPosition(int index, Vector3 position)
        {
            while (_positions.Count <= index)
            {
                _positions.Add(Vector3.zero);
            }
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Only prints the clip's name, and a null clip throws here; Unity creates a temporary
        /// object that plays the clip at the position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Console.WriteLine("PlayClipAtPoint " + clip.name);
        }
    }
}
