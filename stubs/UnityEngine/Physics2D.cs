// Stand-in for Unity's UnityEngine 2D physics (Rigidbody2D, colliders, triggers): a plain replacement, not the engine.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float drag;
        public Vector2 velocity;
        public bool isKinematic;

        private Vector2 _force;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                _force += force;
            }
        }

        /// <summary>
        /// Unity also pulls a non-kinematic body by Physics2D.gravity times its gravity scale,
        /// which is 1 by default, but this stub applies no gravity, only added forces and drag.
        /// </summary>
        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += _force / mass * dt;
                velocity *= 1 / (1 + drag * dt);
            }
            _force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual float WorldRadius => 0;

        public Bounds bounds => new Bounds(transform.position, new Vector3(WorldRadius * 2, WorldRadius * 2, 0));

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }
    }

    public static class Physics2D
    {
        private static readonly HashSet<Pair> _ignored = new HashSet<Pair>();
        private static List<Pair> _contacts = new List<Pair>();

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore)
            {
                _ignored.Add(new Pair(a, b));
            }
            else
            {
                _ignored.Remove(new Pair(a, b));
            }
        }

        internal static void Simulate(float dt)
        {
            foreach (var body in Engine.Active<Rigidbody2D>())
            {
                body.Step(dt);
            }

            var colliders = Engine.Active<Collider2D>().FindAll(c => c.enabled);
            var positions = colliders.ConvertAll(c => (Vector2)c.transform.position);
            var radii = colliders.ConvertAll(c => c.WorldRadius);
            var bodies = colliders.ConvertAll(c => c.attachedRigidbody);
            var current = new List<Pair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Only overlaps in which one collider is a trigger are found, and solid
                    // colliders never push each other apart as they do in Unity; neither collider
                    // needs a Rigidbody2D here, while Unity reports no contact unless one of them
                    // has one.
                    if ((a.isTrigger || b.isTrigger) && (positions[i] - positions[j]).magnitude < radii[i] + radii[j]
                        && !(bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) && !_ignored.Contains(new Pair(a, b)))
                    {
                        current.Add(new Pair(a, b));
                    }
                }
            }

            var previous = new HashSet<Pair>(_contacts);
            var now = new HashSet<Pair>(current);
            foreach (var pair in current)
            {
                Send(pair, previous.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var pair in _contacts)
            {
                if (!now.Contains(pair))
                {
                    Send(pair, "OnTriggerExit2D");
                }
            }
            _contacts = current;
        }

        internal static void Reset()
        {
            _ignored.Clear();
            _contacts.Clear();
        }

        private static void Send(Pair pair, string message)
        {
            if (Alive(pair.A) && Alive(pair.B))
            {
                Engine.Send(pair.A, message, pair.B);
            }
            if (Alive(pair.A) && Alive(pair.B))
            {
                Engine.Send(pair.B, message, pair.A);
            }
        }

        private static bool Alive(Collider2D collider) => collider != null && collider.isActiveAndEnabled;

        private readonly struct Pair : System.IEquatable<Pair>
        {
            public readonly Collider2D A;
            public readonly Collider2D B;

            public Pair(Collider2D a, Collider2D b)
            {
                A = a;
                B = b;
            }

            public bool Equals(Pair o) => (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
        }
    }
}
