// Stands in for Unity's physics: axis-aligned boxes only. Rigidbodies move by their velocity,
// overlapping solids are pushed apart, contacts send the collision and trigger messages, and the
// queries, rays and particle bursts test against collider bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's physics with axis-aligned world boxes. Step moves active rigidbodies by
    /// gravity, drag and velocity, then pushes apart solid pairs that touch. It sends enter and
    /// exit messages by comparing this step's contacts with the last step's, and then advances
    /// particle bursts. Queries and rays test the same boxes, so rounded and turned shapes act as
    /// the boxes that enclose them.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotation = 112
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        ContinuousDynamic
    }

    public enum ForceMode
    {
        Acceleration
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;

        public void AddForce(float x, float y, float z, ForceMode mode)
        {
            velocity += new Vector3(x, y, z) * Time.deltaTime;
        }

        internal bool Frozen(int axis)
        {
            return (constraints & (RigidbodyConstraints)(2 << axis)) != 0;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public abstract Bounds bounds { get; }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }

        // The world box that encloses a local box of the given centre and half size, rotated and scaled.
        protected Bounds WorldBox(Vector3 center, Vector3 half)
        {
            return Enclosing(transform.TransformPoint(center), Vector3.Scale(half, transform.lossyScale), transform.rotation);
        }

        // The axis-aligned box that encloses a box of the given centre, half size and rotation.
        internal static Bounds Enclosing(Vector3 center, Vector3 half, Quaternion q)
        {
            Vector3 ax = q * new Vector3(half.x, 0, 0), ay = q * new Vector3(0, half.y, 0), az = q * new Vector3(0, 0, half.z);
            Vector3 extents = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(center, extents * 2);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds { get { return WorldBox(center, size * 0.5f); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        public override Bounds bounds { get { return WorldBox(center, Vector3.one * radius); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;

        public override Bounds bounds { get { return WorldBox(center, new Vector3(radius, Math.Max(radius, height / 2), radius)); } }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform;
    }

    public static class Physics
    {
        public const float gravity = -9.81f;
        // Pairs that touched at the last step, with whether they met as a trigger.
        private static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        internal static void Reset()
        {
            contacts.Clear();
        }

        internal static List<Collider> Colliders()
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is Collider col && col.enabled && !Engine.Doomed(col))
                        {
                            found.Add(col);
                        }
                    }
                }
            }
            return found;
        }

        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (GameObject go in Engine.objects)
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb != null && go.activeInHierarchy && !Engine.Doomed(rb))
                {
                    if (rb.useGravity)
                    {
                        rb.velocity.y += gravity * dt;
                    }
                    rb.velocity *= Math.Max(0, 1 - rb.drag * dt);
                    rb.velocity = Unfrozen(rb, rb.velocity);
                    go.transform.position += rb.velocity * dt;
                }
            }
            List<Collider> colliders = Colliders();
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !Touching(a.bounds, b.bounds))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger)
                    {
                        PushApart(a, ra, b, rb);
                    }
                    now[(a, b)] = trigger;
                }
            }
            // Only Enter and Exit are sent; Unity also sends OnCollisionStay and OnTriggerStay on
            // each step that a contact lasts.
            foreach (KeyValuePair<(Collider, Collider), bool> pair in contacts)
            {
                if (!now.TryGetValue(pair.Key, out bool trigger) || trigger != pair.Value)
                {
                    Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
                }
            }
            foreach (KeyValuePair<(Collider, Collider), bool> pair in now)
            {
                if (!contacts.TryGetValue(pair.Key, out bool trigger) || trigger != pair.Value)
                {
                    Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "Enter");
                }
            }
            contacts = now;
            ParticleSystem.StepAll(colliders);
        }

        private static bool Touching(Bounds a, Bounds b)
        {
            const float skin = 0.001f;
            return a.min.x <= b.max.x + skin && a.max.x >= b.min.x - skin && a.min.y <= b.max.y + skin && a.max.y >= b.min.y - skin && a.min.z <= b.max.z + skin && a.max.z >= b.min.z - skin;
        }

        private static Vector3 Unfrozen(Rigidbody rb, Vector3 v)
        {
            return new Vector3(rb.Frozen(0) ? 0 : v.x, rb.Frozen(1) ? 0 : v.y, rb.Frozen(2) ? 0 : v.z);
        }

        // Pushes the dynamic body or bodies out along the axis of least overlap, unless that axis is
        // frozen for them, and removes their velocity into the contact.
        private static void PushApart(Collider a, Rigidbody ra, Collider b, Rigidbody rb)
        {
            Bounds ba = a.bounds, bb = b.bounds;
            int axis = 0;
            float least = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Math.Min(Get(ba.max, i), Get(bb.max, i)) - Math.Max(Get(ba.min, i), Get(bb.min, i));
                if (overlap < least)
                {
                    least = overlap;
                    axis = i;
                }
            }
            bool moveA = ra != null && !ra.Frozen(axis), moveB = rb != null && !rb.Frozen(axis);
            if (least <= 0 || (!moveA && !moveB))
            {
                return;
            }
            float side = Get(ba.center, axis) >= Get(bb.center, axis) ? 1 : -1;
            // Two movable bodies each take half the overlap whatever their mass, where Unity
            // weighs the response by mass.
            float shareA = moveA && moveB ? 0.5f : (moveA ? 1 : 0);
            Move(ra, axis, side * least * shareA);
            Move(rb, axis, -side * least * (1 - shareA));
        }

        private static void Move(Rigidbody body, int axis, float distance)
        {
            if (body == null || distance == 0)
            {
                return;
            }
            Vector3 shift = Vector3.zero;
            Set(ref shift, axis, distance);
            body.transform.position += shift;
            if (Get(body.velocity, axis) * distance < 0)
            {
                Set(ref body.velocity, axis, 0);
            }
        }

        private static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : (axis == 1 ? v.y : v.z);
        }

        private static void Set(ref Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value;
            else if (axis == 1) v.y = value;
            else v.z = value;
        }

        private static void Notify(Collider a, Collider b, bool trigger, string phase)
        {
            Tell(a, b, trigger, phase);
            Tell(b, a, trigger, phase);
        }

        // Sends the message to the collider's object and, if it differs, its rigidbody's object.
        private static void Tell(Collider self, Collider other, bool trigger, string phase)
        {
            if (Object.IsNull(self) || Object.IsNull(other))
            {
                return;
            }
            object arg = trigger ? (object)other : new Collision { collider = other };
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Engine.SendToObject(self.gameObject, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                Engine.SendToObject(body.gameObject, message, arg);
            }
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            return OverlapBox(center, halfExtents, Quaternion.identity);
        }

        // A turned box is tested as the box that encloses it.
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            Bounds box = Collider.Enclosing(center, halfExtents, orientation);
            return Colliders().FindAll(c => c.bounds.Intersects(box)).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().FindAll(c => Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();
        }

        /// <summary>
        /// The capsule is tested as the box around both end points, widened by the radius, so
        /// colliders in its corners or near its rounded ends count too.
        /// </summary>
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius)
        {
            Vector3 min = new Vector3(Math.Min(point0.x, point1.x), Math.Min(point0.y, point1.y), Math.Min(point0.z, point1.z));
            Vector3 max = new Vector3(Math.Max(point0.x, point1.x), Math.Max(point0.y, point1.y), Math.Max(point0.z, point1.z));
            Vector3 pad = Vector3.one * radius;
            return OverlapBox((min + max) / 2, (max - min) / 2 + pad);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// The nearest collider on the ray whose layer is in the mask; one holding the ray's start is
        /// not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            float nearest = maxDistance;
            bool hit = false;
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || b.Contains(origin))
                {
                    continue;
                }
                float enter = 0, exit = float.MaxValue;
                bool misses = false;
                for (int i = 0; i < 3 && !misses; i++)
                {
                    float o = Get(origin, i), d = Get(direction, i);
                    if (Math.Abs(d) < 1e-8f)
                    {
                        misses = o < Get(b.min, i) || o > Get(b.max, i);
                        continue;
                    }
                    float t1 = (Get(b.min, i) - o) / d, t2 = (Get(b.max, i) - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                    misses = enter > exit;
                }
                if (!misses && enter <= nearest)
                {
                    nearest = enter;
                    hit = true;
                    Rigidbody body = c.attachedRigidbody;
                    hitInfo = new RaycastHit { point = origin + direction * enter, distance = enter, collider = c, transform = body != null ? body.transform : c.transform };
                }
            }
            return hit;
        }
    }

    public struct MinMaxCurve
    {
        public float constant;

        /// <summary>
        /// Only a constant exists here and time is ignored, where Unity's curve may also change
        /// over time or pick at random between values.
        /// </summary>
        public float Evaluate(float time)
        {
            return constant;
        }

        public static implicit operator MinMaxCurve(float constant)
        {
            return new MinMaxCurve { constant = constant };
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Unity gives a new system a duration and start lifetime of 5; here both are 1.
        /// </summary>
        private float duration = 1, startSpeed = 5;
        private MinMaxCurve startLifetime = 1;
        private Mesh shapeMesh;
        [NonSerialized]
        private double born = -1;
        [NonSerialized]
        private readonly HashSet<Collider> reached = new HashSet<Collider>();

        public struct MainModule
        {
            internal ParticleSystem system;

            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return system.startLifetime; }
                set { system.startLifetime = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return system.startSpeed; }
                set { system.startSpeed = value.constant; }
            }
        }

        public struct ShapeModule
        {
            internal ParticleSystem system;

            public Mesh mesh
            {
                get { return system.shapeMesh; }
                set { system.shapeMesh = value; }
            }
        }

        public MainModule main { get { return new MainModule { system = this }; } }

        public ShapeModule shape { get { return new ShapeModule { system = this }; } }

        // While the system lives, its burst is a sphere growing at startSpeed; each collider it
        // reaches, other than triggers (as in Unity's collision module) and those holding its origin
        // (on a face, within a hundredth of a unit, counts as held), is reported once to the
        // system's object.
        internal static void StepAll(List<Collider> colliders)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                ParticleSystem ps = go.GetComponent<ParticleSystem>();
                if (ps == null || !go.activeInHierarchy || Engine.Doomed(ps))
                {
                    continue;
                }
                // born is set once and never cleared, so each system bursts only once, where
                // Unity's systems loop by default and emit over their duration.
                if (ps.born < 0)
                {
                    ps.born = Engine.time;
                }
                float age = (float)(Engine.time - ps.born);
                if (age > ps.startLifetime.constant)
                {
                    continue;
                }
                Vector3 origin = go.transform.position;
                foreach (Collider c in colliders)
                {
                    if (ps.reached.Contains(c) || Object.IsNull(c) || c.isTrigger || Engine.Doomed(ps))
                    {
                        continue;
                    }
                    float gap = Vector3.Distance(c.bounds.ClosestPoint(origin), origin);
                    if (gap > 0.01f && gap <= ps.startSpeed * age)
                    {
                        ps.reached.Add(c);
                        // Unity also sends OnParticleCollision to the hit collider's object; this
                        // stub sends it only to the system's object.
                        Engine.SendToObject(go, "OnParticleCollision", c.gameObject);
                    }
                }
            }
        }
    }
}
