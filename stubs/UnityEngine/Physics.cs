// Stand-in for the Unity engine (not the engine): 2D bodies, box colliders, contacts and rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float gravityScale = 1f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 half => Vector2.zero;

        // The body a collider moves with: its own object's or a parent's.
        internal Rigidbody2D body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// An axis-aligned box of the given size around its object's position; scale and rotation are ignored.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 half => size / 2;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layers 6 and 7 are fixed to Player and Enemy here, whereas Unity takes user layer names
        /// from the project settings.
        /// </summary>
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Player", "Enemy" };
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        private const float Touch = 0.01f;
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// The nearest collider on the mask's layers that the ray enters within distance, triggers
        /// included; a ray that starts inside a collider hits it at once.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            RaycastHit2D best = new RaycastHit2D();
            float bestT = distance;
            foreach (Collider2D c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector2 center = c.transform.position;
                float enter = 0, exit = distance;
                for (int axis = 0; axis < 2; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
                    float lo = (axis == 0 ? center.x - c.half.x : center.y - c.half.y) - o;
                    float hi = (axis == 0 ? center.x + c.half.x : center.y + c.half.y) - o;
                    if (Math.Abs(d) < 1e-7f)
                    {
                        if (lo > 0 || hi < 0)
                        {
                            exit = -1;
                        }
                        continue;
                    }
                    enter = Math.Max(enter, Math.Min(lo / d, hi / d));
                    exit = Math.Min(exit, Math.Max(lo / d, hi / d));
                }
                if (enter <= exit && enter <= bestT)
                {
                    bestT = enter;
                    best = new RaycastHit2D { collider = c, point = origin + direction * enter };
                }
            }
            return best;
        }

        private static Collider2D[] Colliders() =>
            Loop.Live().SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToArray();

        // Overlap along x and y; both above zero means the boxes overlap.
        private static Vector2 Overlap(Collider2D a, Collider2D b)
        {
            Vector2 d = a.transform.position - b.transform.position;
            return new Vector2(a.half.x + b.half.x - Math.Abs(d.x), a.half.y + b.half.y - Math.Abs(d.y));
        }

        // Points from b toward a along the axis of least overlap.
        private static Vector2 Normal(Collider2D a, Collider2D b)
        {
            Vector2 o = Overlap(a, b), d = a.transform.position - b.transform.position;
            return o.x < o.y ? new Vector2(Math.Sign(d.x), 0) : new Vector2(0, Math.Sign(d.y));
        }

        /// <summary>
        /// Moves the bodies, pushes them out of static solid colliders, then sends the contact messages.
        /// </summary>
        internal static void Step(float dt)
        {
            Collider2D[] all = Colliders();
            foreach (Rigidbody2D rb in Loop.Live().Select(o => o.GetComponent<Rigidbody2D>()).Where(rb => rb != null))
            {
                rb.linearVelocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.linearVelocity * dt);
                foreach (Collider2D own in all.Where(c => !c.isTrigger && c.body == rb))
                {
                    // A body is pushed out only of solid colliders that have no Rigidbody2D. Two
                    // bodies pass through each other and only exchange collision messages, whereas
                    // in Unity dynamic bodies collide with each other.
                    foreach (Collider2D wall in all.Where(c => !c.isTrigger && c.body == null))
                    {
                        Vector2 o = Overlap(own, wall);
                        if (o.x > 0 && o.y > 0)
                        {
                            Vector2 n = Normal(own, wall);
                            rb.transform.position += (Vector3)(n * (n.x != 0 ? o.x : o.y));
                            if (n.x * rb.linearVelocity.x < 0)
                            {
                                rb.linearVelocity.x = 0;
                            }
                            if (n.y * rb.linearVelocity.y < 0)
                            {
                                rb.linearVelocity.y = 0;
                            }
                        }
                    }
                }
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Vector2 o = Overlap(a, b);
                    if ((a.body != null || b.body != null) && a.body != b.body && o.x > -Touch && o.y > -Touch)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in now)
            {
                bool known = contacts.Contains((a, b));
                // Triggers get only Enter and Exit messages here. Unity also sends OnTriggerStay2D
                // on every step while the two overlap.
                if (a.isTrigger || b.isTrigger)
                {
                    if (!known)
                    {
                        Loop.Send(a.gameObject, "OnTriggerEnter2D", b);
                        Loop.Send(b.gameObject, "OnTriggerEnter2D", a);
                    }
                }
                else
                {
                    string message = known ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                    Loop.Send(a.gameObject, message, Hit(a, b));
                    Loop.Send(b.gameObject, message, Hit(b, a));
                }
            }
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)))
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Loop.Send(a.gameObject, "OnTriggerExit2D", b);
                    Loop.Send(b.gameObject, "OnTriggerExit2D", a);
                }
                else
                {
                    Loop.Send(a.gameObject, "OnCollisionExit2D", Hit(a, b));
                    Loop.Send(b.gameObject, "OnCollisionExit2D", Hit(b, a));
                }
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        private static Collision2D Hit(Collider2D receiver, Collider2D other) =>
            new Collision2D { gameObject = other.gameObject, contacts = new[] { new ContactPoint2D { normal = Normal(receiver, other) } } };
    }
}
