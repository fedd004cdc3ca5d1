// Stand-in for the engine's 2D physics (not a physics engine): bodies, colliders, materials,
// contacts and the world settings. Physics2D.Step runs once per fixed step: dynamic bodies fall
// and stop on what their collider's axis-aligned bounds would overlap; shapes never turn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Step moves each simulated, non-static body. A dynamic body gains gravity and, when its
    /// collider is active and solid, moves vertically and then horizontally, with Move pushing it
    /// out of overlaps through Push, which also applies bounce and friction. Every other body
    /// simply moves by its velocity. FindContacts then rebuilds each collider's touching list and
    /// compares this step's pairs with the previous step's set, so enter messages go only to new
    /// pairs.
    /// </summary>
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public sealed class PhysicsMaterial2D : Object
    {
        public float bounciness { get; set; }
        public float friction { get; set; } = 0.4f;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
    }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public bool freezeRotation { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
    }

    public class Collider2D : Behaviour
    {
        internal readonly List<ContactPoint2D> touching = new List<ContactPoint2D>();

        public bool isTrigger { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        /// <summary>Copies the contacts of the last physics step into the array; returns how many.</summary>
        public int GetContacts(ContactPoint2D[] contacts)
        {
            int n = Math.Min(contacts.Length, touching.Count);
            touching.CopyTo(0, contacts, 0, n);
            return n;
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        /// <summary>
        /// pathCount is always 1, setting it does nothing, and GetPath returns points whatever the
        /// index, while Unity keeps a separate point list for each path.
        /// </summary>
        public int pathCount { get { return 1; } set { } }

        public Vector2[] GetPath(int index)
        {
            return points;
        }
    }

    public class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        /// <summary>
        /// These solver settings are only stored here and Step reads none of them, whereas Unity's
        /// 2D solver uses them.
        /// </summary>
        public static int velocityIterations { get; set; } = 8;
        public static int positionIterations { get; set; } = 3;
        public static float linearSleepTolerance { get; set; } = 0.01f;
        public static float angularSleepTolerance { get; set; } = 2f;
        public static float timeToSleep { get; set; } = 0.5f;
        public static float maxTranslationSpeed { get; set; } = 100f;
        public static float maxLinearCorrection { get; set; } = 0.2f;

        /// <summary>Gap in world units that still counts as touching.</summary>
        private const float Skin = 0.05f;
        private static HashSet<(Collider2D, Collider2D)> pairs = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float dt)
        {
            List<Collider2D> all = Engine.FindAll<Collider2D>().FindAll(c => c.isActiveAndEnabled && (Body<Rigidbody2D>(c)?.simulated ?? true));
            foreach (Rigidbody2D rb in Engine.FindAll<Rigidbody2D>())
            {
                if (!rb.simulated || rb.bodyType == RigidbodyType2D.Static || !rb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Collider2D own = rb.GetComponentInChildren<Collider2D>();
                bool dynamic = rb.bodyType == RigidbodyType2D.Dynamic;
                if (dynamic)
                {
                    rb.velocity += gravity * rb.gravityScale * dt;
                    rb.angularVelocity = rb.freezeRotation ? 0 : rb.angularVelocity / (1 + dt * rb.angularDrag);
                }
                if (dynamic && all.Contains(own) && !own.isTrigger)
                {
                    // Vertical first, so a resting body's friction acts before it could slide.
                    Move(rb, own, all, new Vector2(0, rb.velocity.y * dt), dt);
                    Move(rb, own, all, new Vector2(rb.velocity.x * dt, 0), dt);
                }
                else
                {
                    rb.transform.position += (Vector3)(rb.velocity * dt);
                }
            }
            FindContacts(all);
        }

        /// <summary>Moves the body and pushes it out of every solid collider it then overlaps.</summary>
        private static void Move(Rigidbody2D rb, Collider2D own, List<Collider2D> all, Vector2 move, float dt)
        {
            rb.transform.position += (Vector3)move;
            foreach (Collider2D other in all)
            {
                Rigidbody2D otherBody = Body<Rigidbody2D>(other);
                Bounds a = Box(own), b = Box(other);
                // A dynamic body above this one moves out of it itself.
                if (other.isTrigger || otherBody == rb || otherBody != null && otherBody.bodyType == RigidbodyType2D.Dynamic && b.center.y > a.center.y)
                {
                    continue;
                }
                float ox = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
                float oy = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
                if (ox <= Skin || oy <= Skin)
                {
                    continue;
                }
                // The side it came from decides the axis; an overlap it did not move into is left by the shortest way.
                bool above = a.min.y - move.y >= b.max.y - Skin, below = a.max.y - move.y <= b.min.y + Skin;
                bool right = a.min.x - move.x >= b.max.x - Skin, left = a.max.x - move.x <= b.min.x + Skin;
                PhysicsMaterial2D ownMaterial = Material(own), otherMaterial = Material(other);
                float e = Math.Max(ownMaterial == null ? 0 : ownMaterial.bounciness, otherMaterial == null ? 0 : otherMaterial.bounciness);
                float mu = (float)Math.Sqrt((ownMaterial == null ? 0.4f : ownMaterial.friction) * (otherMaterial == null ? 0.4f : otherMaterial.friction));
                float rest = 2 * (gravity * rb.gravityScale).magnitude * dt;
                Vector2 v = rb.velocity;
                Vector3 p = rb.transform.position;
                if (above || below || !(left || right) && oy <= ox)
                {
                    p.y += Push(a.min.y, a.max.y, b.min.y, b.max.y, above || !below && a.center.y > b.center.y, ref v.y, ref v.x, e, mu, rest);
                }
                else
                {
                    p.x += Push(a.min.x, a.max.x, b.min.x, b.max.x, right || !left && a.center.x > b.center.x, ref v.x, ref v.y, e, mu, rest);
                }
                rb.transform.position = p;
                rb.velocity = v;
            }
        }

        /// <summary>
        /// The shift along one axis that puts a just beside b (on b's high side when up). A speed into
        /// b bounces back by e, or stops when below rest; friction slows the speed along the other axis.
        /// </summary>
        internal static float Push(float aLo, float aHi, float bLo, float bHi, bool up, ref float vn, ref float vt, float e, float mu, float rest)
        {
            float speed = up ? -vn : vn;
            if (speed > 0)
            {
                float back = speed > rest ? speed * e : 0;
                vn = up ? back : -back;
                vt = Math.Sign(vt) * Math.Max(0, Math.Abs(vt) - mu * (speed + back));
            }
            return up ? bHi - aLo : bLo - aHi;
        }

        /// <summary>
        /// Records the touching contacts of every dynamic body's collider (two points at the ends of
        /// the shared edge) and sends OnCollisionEnter2D / OnTriggerEnter2D when a pair begins.
        /// </summary>
        private static void FindContacts(List<Collider2D> all)
        {
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D c in all)
            {
                c.touching.Clear();
            }
            // Nothing moves while contacts are found, so each collider's body and box are looked up once.
            Rigidbody2D[] bodies = all.ConvertAll(Body<Rigidbody2D>).ToArray();
            Bounds[] boxes = all.ConvertAll(Box).ToArray();
            for (int i = 0; i < all.Count; i++)
            {
                Collider2D a = all[i];
                Rigidbody2D ra = bodies[i];
                if (ra == null || ra.bodyType != RigidbodyType2D.Dynamic)
                {
                    continue;
                }
                for (int j = 0; j < all.Count; j++)
                {
                    Collider2D b = all[j];
                    Rigidbody2D rb = bodies[j];
                    if (rb == ra || rb != null && rb.bodyType == RigidbodyType2D.Dynamic && j < i)
                    {
                        continue;
                    }
                    Bounds ba = boxes[i], bb = boxes[j];
                    float ox = Math.Min(ba.max.x, bb.max.x) - Math.Max(ba.min.x, bb.min.x);
                    float oy = Math.Min(ba.max.y, bb.max.y) - Math.Max(ba.min.y, bb.min.y);
                    bool begins = !pairs.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (ox > 0 && oy > 0)
                        {
                            now.Add((a, b));
                            if (begins)
                            {
                                Engine.Send(Target<Rigidbody2D>(b), "OnTriggerEnter2D", a);
                                Engine.Send(Target<Rigidbody2D>(a), "OnTriggerEnter2D", b);
                            }
                        }
                        continue;
                    }
                    Vector2 p1, p2;
                    if (oy >= -Skin && ox > Skin)
                    {
                        float y = ba.center.y > bb.center.y ? bb.max.y : bb.min.y;
                        p1 = new Vector2(Math.Max(ba.min.x, bb.min.x), y);
                        p2 = new Vector2(Math.Min(ba.max.x, bb.max.x), y);
                    }
                    else if (ox >= -Skin && oy > Skin)
                    {
                        float x = ba.center.x > bb.center.x ? bb.max.x : bb.min.x;
                        p1 = new Vector2(x, Math.Max(ba.min.y, bb.min.y));
                        p2 = new Vector2(x, Math.Min(ba.max.y, bb.max.y));
                    }
                    else
                    {
                        continue;
                    }
                    now.Add((a, b));
                    ContactPoint2D[] ca = { new ContactPoint2D { point = p1, collider = a, otherCollider = b }, new ContactPoint2D { point = p2, collider = a, otherCollider = b } };
                    ContactPoint2D[] cb = { new ContactPoint2D { point = p1, collider = b, otherCollider = a }, new ContactPoint2D { point = p2, collider = b, otherCollider = a } };
                    a.touching.AddRange(ca);
                    b.touching.AddRange(cb);
                    if (begins)
                    {
                        Engine.Send(Target<Rigidbody2D>(a), "OnCollisionEnter2D", new Collision2D { contacts = ca, collider = b, otherCollider = a });
                        Engine.Send(Target<Rigidbody2D>(b), "OnCollisionEnter2D", new Collision2D { contacts = cb, collider = a, otherCollider = b });
                    }
                }
            }
            pairs = now;
        }

        /// <summary>World-space axis-aligned bounds of the collider's points.</summary>
        private static Bounds Box(Collider2D c)
        {
            // Only PolygonCollider2D is handled here: any other Collider2D fails this cast with an
            // InvalidCastException, whereas Unity also simulates boxes, circles and other shapes.
            Vector2[] points = ((PolygonCollider2D)c).points;
            Bounds b = new Bounds(points.Length > 0 ? c.transform.TransformPoint(points[0]) : c.transform.position, Vector3.zero);
            foreach (Vector2 p in points)
            {
                b.Encapsulate(c.transform.TransformPoint(p));
            }
            return b;
        }

        private static PhysicsMaterial2D Material(Collider2D c)
        {
            Rigidbody2D rb = Body<Rigidbody2D>(c);
            return c.sharedMaterial != null || rb == null ? c.sharedMaterial : rb.sharedMaterial;
        }

        /// <summary>The body a collider belongs to: on its own object or the nearest parent.</summary>
        internal static T Body<T>(Component c) where T : Component
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                T body = t.GetComponent<T>();
                if (body != null)
                {
                    return body;
                }
            }
            return null;
        }

        /// <summary>Collision messages go to the body's object, or to the collider's when it has none.</summary>
        internal static GameObject Target<T>(Component c) where T : Component
        {
            T body = Body<T>(c);
            return body != null ? body.gameObject : c.gameObject;
        }
    }
}
