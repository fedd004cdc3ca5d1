// Stand-in for the engine's 2D physics (not a physics engine): bodies, colliders, materials,
// contacts and the world settings. Physics2D.Step runs once per fixed step.
using System.Collections.Generic;

namespace UnityEngine
{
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
        public bool isTrigger { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        public int GetContacts(ContactPoint2D[] contacts)
        {
            return 0;
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        public int pathCount { get { return 1; } set { } }

        public Vector2[] GetPath(int index)
        {
            return points;
        }
    }

    public class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static int velocityIterations { get; set; } = 8;
        public static int positionIterations { get; set; } = 3;
        public static float linearSleepTolerance { get; set; } = 0.01f;
        public static float angularSleepTolerance { get; set; } = 2f;
        public static float timeToSleep { get; set; } = 0.5f;
        public static float maxTranslationSpeed { get; set; } = 100f;
        public static float maxLinearCorrection { get; set; } = 0.2f;

        internal static void Step(float dt)
        {
        }
    }
}
