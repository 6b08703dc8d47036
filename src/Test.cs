/*
 * Gives the attached Rigidbody2D one rightward impulse of 10 times its mass times its drag at
 * start.
 */
using UnityEngine;

namespace Assets.Scripts
{
    class Test : MonoBehaviour
    {
        public Rigidbody2D Rigidbody2D;

        public void Start()
        {
            Rigidbody2D = GetComponent<Rigidbody2D>();
            Rigidbody2D.AddForce(new Vector2(10 * Rigidbody2D.mass * Rigidbody2D.drag, 0), ForceMode2D.Impulse);
        }
    }
}
