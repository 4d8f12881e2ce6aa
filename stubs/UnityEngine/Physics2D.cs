// Stand-in for the Unity engine's 2D physics, kept plain: rigidbodies move by their velocity and
// gravity each fixed step, box colliders are tested for overlap after it, and the trigger and
// collision messages go to both sides when one of them has a Rigidbody2D. No push-back, no rotation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        internal Vector2 force;
        internal Vector2 moved;

        /// <summary>A force applied over the next physics step (to a body of the default mass, 1).</summary>
        public void AddForce(Vector2 f) { force += f; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb) return rb;
                }
                return null;
            }
        }

        internal virtual Vector2 Size { get { return Vector2.zero; } }

        /// <summary>The world box around the collider's corners.</summary>
        public Bounds bounds
        {
            get
            {
                return transform.WorldBox(offset - Size / 2f, offset + Size / 2f);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size { get { return size; } }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly HashSet<Tuple<Collider2D, Collider2D>> contacts = new HashSet<Tuple<Collider2D, Collider2D>>();

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Engine.Live<Rigidbody2D>().ToList())
            {
                rb.velocity += (gravity * rb.gravityScale + rb.force) * dt;
                rb.force = Vector2.zero;
                rb.moved = rb.velocity * dt;
                rb.transform.position = rb.transform.position + (Vector3)rb.moved;
            }

            var live = Engine.Live<Collider2D>().Where(c => c.enabled).ToList();
            var boxes = live.ToDictionary(c => c, c => c.bounds);
            var bodies = live.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    Rigidbody2D ra = bodies[a], rbb = bodies[b];
                    if ((ra == null && rbb == null) || ra == rbb) continue;
                    if (!Touch(boxes[a], boxes[b], Moved(ra) - Moved(rbb))) continue;
                    var pair = Tuple.Create(a, b);
                    now.Add(pair);
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool entered = !contacts.Contains(pair);
                    if (trigger) Tell(a, b, entered ? "OnTriggerEnter2D" : "OnTriggerStay2D");
                    else if (entered) Tell(a, b, "OnCollisionEnter2D");
                }
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static Vector2 Moved(Rigidbody2D rb)
        {
            return rb == null ? Vector2.zero : rb.moved;
        }

        // A body that moved this step is tested along the whole move, in steps of at most 0.05, so a
        // fast one cannot pass through a thin box.
        static bool Touch(Bounds a, Bounds b, Vector2 moved)
        {
            int n = (int)Math.Ceiling(moved.magnitude / 0.05f);
            for (int k = 0; k <= n; k++)
            {
                Vector3 back = (Vector3)(moved * (k / (float)Math.Max(n, 1)));
                if (new Bounds(a.center - back, a.size).Overlaps(b)) return true;
            }
            return false;
        }

        static void Tell(Collider2D a, Collider2D b, string message)
        {
            Deliver(a, b, message);
            Deliver(b, a, message);
        }

        static void Deliver(Collider2D to, Collider2D other, string message)
        {
            if (!Engine.Alive(to) || !Engine.Alive(other) || !to.enabled) return;
            object arg = message.StartsWith("OnCollision") ? (object)new Collision2D { collider = other } : other;
            // As in the engine, disabled scripts get these messages too.
            foreach (MonoBehaviour mb in to.GetComponents<MonoBehaviour>())
                if (Engine.Alive(mb)) Engine.Send(mb, message, arg);
        }
    }
}
