// Stand-in for the Unity engine: rigidbodies integrated each fixed step, box colliders, raycasts and contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Box-only physics: each fixed step moves rigidbodies by their velocities and sends enter
    /// messages for newly overlapping boxes, while raycasts test the same world boxes. Unlike
    /// Unity, bodies are never pushed apart, no Stay or Exit messages are sent, and every collider
    /// is treated as an axis-aligned box.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct LayerMask
    {
        // Unity's built-in layers, then the names the game asks for, from 8 up.
        static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Player", "Hull", "TargetCollider", "Terrain", "ShadowCaster", "Bullet" };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
                if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
            return mask;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    /// <summary>
    /// Holds only the other collider, whereas Unity's Collision also carries contact points,
    /// impulse and relative velocity.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);

        /// <summary>World-space axis-aligned box.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Rotation is ignored, so a rotated box keeps its unrotated extents, whereas Unity's
        /// bounds enclose the rotated box; for example, size (1,1,1) at scale (2,1,1) gives a 2×1×1
        /// box even when turned 90° about y.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
            }
        }
    }

    /// <summary>Moves its transform by velocity and angular velocity each fixed step.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        Vector3 force, torque;

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) => Apply(ref velocity, ref force, f, mode);
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) => Apply(ref angularVelocity, ref torque, t, mode);

        // Force and Acceleration act over the next step; Impulse and VelocityChange change the velocity at once.
        void Apply(ref Vector3 vel, ref Vector3 acc, Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: acc += f / mass; break;
                case ForceMode.Acceleration: acc += f; break;
                case ForceMode.Impulse: vel += f / mass; break;
                default: vel += f; break;
            }
        }

        internal void Integrate(float dt)
        {
            if (isKinematic) { force = torque = Vector3.zero; return; }
            velocity += (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            angularVelocity += torque * dt;
            force = torque = Vector3.zero;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            transform.position += velocity * dt;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, angularVelocity.normalized) * transform.rotation;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Nothing here adds to ignored, so this returns false for every pair in this stub, while
        /// Unity reports the pairs set with Physics.IgnoreLayerCollision.
        /// </summary>
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        /// <summary>Hits on the enabled colliders' boxes, nearest first; a box holding the origin is not hit.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 dir = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float tMin = 0f, tMax = maxDistance;
                int axisHit = -1;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    float o = At(origin, a), d = At(dir, a), lo = At(b.min, a), hi = At(b.max, a);
                    if (Math.Abs(d) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tMin) { tMin = t1; axisHit = a; }
                    tMax = Math.Min(tMax, t2);
                    miss = tMin > tMax;
                }
                if (miss || axisHit < 0) continue;
                float sign = At(dir, axisHit) > 0 ? -1f : 1f;
                var normal = new Vector3(axisHit == 0 ? sign : 0f, axisHit == 1 ? sign : 0f, axisHit == 2 ? sign : 0f);
                hits.Add(new RaycastHit { collider = c, distance = tMin, point = origin + dir * tMin, normal = normal });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static float At(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static IEnumerable<Collider> Colliders() =>
            Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToArray();

        /// <summary>One fixed step: integrate the rigidbodies, then send OnCollisionEnter/OnTriggerEnter for new overlaps.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToArray())
                if (!rb.destroyed) rb.Integrate(dt);

            Collider[] all = Colliders().ToArray();
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            Bounds[] boxes = all.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    // A pair is skipped only when neither collider has a body or both share one,
                    // so two kinematic bodies still get OnCollisionEnter here, which Unity does
                    // not send.
                    if ((ra == null && rb == null) || ra == rb || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (!Overlap(boxes[i], boxes[j])) continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, ra, "OnTriggerEnter", b);
                        Send(b, rb, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Send(a, ra, "OnCollisionEnter", new Collision { collider = b });
                        Send(b, rb, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
            contacts = now;
        }

        static void Send(Collider to, Rigidbody body, string message, object arg)
        {
            foreach (GameObject go in new[] { to.gameObject, body?.gameObject }.Distinct())
                if (go != null && !go.destroyed)
                    go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;

        internal static void Reset()
        {
            ignored.Clear();
            contacts.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }
    }
}
