/*
 * The arena is a rectangle of Size centred on the object's position; Start raises SizeChanged once
 * so earlier subscribers receive the initial size.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components
{
    internal class Arena : MonoBehaviour
    {
        public Vector2 Size;

        public event EventHandler SizeChanged;

        public Rect Area
        {
            get { return new Rect(transform.position.x - Size.x / 2, transform.position.y - Size.y / 2, Size.x, Size.y); }
        }

        public void Start()
        {
            if (SizeChanged != null)
                SizeChanged(this, EventArgs.Empty);
        }
    }
}
