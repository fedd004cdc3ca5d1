// Stand-in for the engine's 3D physics used by the AR mode (not a physics engine): bodies, box
// colliders, contacts and gravity. Physics.Step runs once per fixed step: a falling body stops on
// top of (or under) the colliders its bounds would overlap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each Step moves every active, non-kinematic Rigidbody by its velocity plus gravity, then
    /// shifts it vertically out of each collider it overlaps. It sends OnCollisionEnter to both
    /// objects only on the first step a pair touches, by comparing against the previous step's pair
    /// set.
    /// </summary>
    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
    }

    public class Collider : Component
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds { get { return transform.WorldBounds(size); } }
    }

    public class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        /// <summary>Gap in world units that still counts as touching.</summary>
        private const float Skin = 0.0001f;
        private static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

        internal static void Step(float dt)
        {
            List<Collider> all = Engine.FindAll<Collider>().FindAll(c => c.gameObject.activeInHierarchy);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody rb in Engine.FindAll<Rigidbody>())
            {
                if (rb.isKinematic || !rb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Vector3 v = rb.velocity + gravity * dt;
                rb.transform.position += v * dt;
                foreach (Collider own in rb.GetComponentsInChildren<Collider>())
                {
                    foreach (Collider other in all)
                    {
                        if (Physics2D.Body<Rigidbody>(other) == rb)
                        {
                            continue;
                        }
                        Bounds a = own.bounds, b = other.bounds;
                        Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
                        if (hi.x - lo.x <= Skin || hi.z - lo.z <= Skin || hi.y - lo.y < -Skin)
                        {
                            continue;
                        }
                        bool up = a.center.y > b.center.y;
                        if (hi.y - lo.y > Skin)
                        {
                            // Only the vertical overlap is resolved, with bounce and friction
                            // passed as 0, while Unity's solver also pushes bodies apart sideways
                            // and applies their materials.
                            rb.transform.position += new Vector3(0, Physics2D.Push(a.min.y, a.max.y, b.min.y, b.max.y, up, ref v.y, ref v.x, 0, 0, 0), 0);
                        }
                        now.Add((own, other));
                        if (!pairs.Contains((own, other)))
                        {
                            Vector3 point = new Vector3((lo.x + hi.x) / 2, up ? b.max.y : b.min.y, (lo.z + hi.z) / 2);
                            ContactPoint[] contacts = { new ContactPoint { point = point } };
                            Engine.Send(rb.gameObject, "OnCollisionEnter", new Collision { contacts = contacts, gameObject = Physics2D.Target<Rigidbody>(other) });
                            Engine.Send(Physics2D.Target<Rigidbody>(other), "OnCollisionEnter", new Collision { contacts = contacts, gameObject = rb.gameObject });
                        }
                    }
                }
                rb.velocity = v;
            }
            pairs = now;
        }
    }
}
