// Stand-in for the game engine's physics, written for this project: a plain step with velocities, forces,
// gravity and drag; every collider is an axis-aligned box; moving bodies are pushed out of solid colliders;
// trigger and collision messages; raycasts against the boxes; a CharacterJoint holds its distance. It is
// not the engine and not a physics engine, only enough for a side-view race to run.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse, VelocityChange }

    public enum CollisionDetectionMode { Discrete, Continuous }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionZ = 8
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Intersects(Bounds o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }

        public bool Contains(Vector3 p)
        {
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        }
    }

    [Serializable]
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// Never read by the step below, so a fast body can cross a thin box within one step, which
        /// Continuous detection prevents in Unity.
        /// </summary>
        public CollisionDetectionMode collisionDetectionMode;
        [NonSerialized] internal Vector3 force;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;

        /// <summary>The world box around the collider's transformed local box.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 c = LocalCenter, h = LocalSize * 0.5f;
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    var p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        internal override Vector3 LocalCenter => center;

        /// <summary>
        /// The capsule becomes a box of its full width and height standing along the y axis;
        /// Unity's capsule has rounded ends and a direction setting.
        /// </summary>
        internal override Vector3 LocalSize => new Vector3(radius * 2, height, radius * 2);
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        [NonSerialized] internal float restLength = -1;
    }

    public class CharacterJoint : Joint
    {
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static bool autoSimulation = true;
        private static readonly List<Collider> colliders = new List<Collider>();
        private static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        private static readonly List<Joint> joints = new List<Joint>();
        private static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> contactPairs = new HashSet<(Collider, Collider)>();

        internal static void Register(Component c)
        {
            if (c is Collider col) colliders.Add(col);
            if (c is Rigidbody rb) bodies.Add(rb);
            if (c is Joint j) joints.Add(j);
        }

        internal static void Unregister(Component c)
        {
            colliders.Remove(c as Collider);
            bodies.Remove(c as Rigidbody);
            joints.Remove(c as Joint);
        }

        internal static void Clear()
        {
            colliders.Clear();
            bodies.Clear();
            joints.Clear();
            triggerPairs.Clear();
            contactPairs.Clear();
            autoSimulation = true;
        }

        private static bool Dynamic(Rigidbody rb)
        {
            return rb != null && !rb.isKinematic && !rb.destroyed && rb.gameObject.activeInHierarchy;
        }

        /// <summary>One physics step of the given length.</summary>
        public static void Simulate(float step)
        {
            var moving = bodies.Where(Dynamic).ToList();
            var previous = new Dictionary<Rigidbody, Vector3>();
            foreach (var rb in moving)
            {
                previous[rb] = rb.transform.position;
                var v = rb.velocity + rb.force * step;
                if (rb.useGravity) v += gravity * step;
                v *= Mathf.Max(0, 1 - rb.drag * step);
                if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                rb.velocity = v;
                rb.force = Vector3.zero;
                // Only the position moves; there is no angular velocity, so bodies never turn,
                // unlike Unity's rigidbodies.
                rb.transform.position += v * step;
            }
            SolveJoints();
            var live = colliders.Where(c => c.Live).ToList();
            // The bodies of this step's colliders; a solid collider has none, so it cannot move in it.
            var body = live.ToDictionary(c => c, c => c.attachedRigidbody);
            // Only colliders without a body are solid, so two rigidbodies, kinematic ones
            // included, pass through each other, whereas Unity makes them collide.
            var solids = live.Where(c => !c.isTrigger && body[c] == null).Select(c => (collider: c, bounds: c.bounds)).ToList();
            var contacts = new HashSet<(Collider, Collider)>();
            foreach (var rb in moving)
            {
                foreach (var own in live.Where(c => !c.isTrigger && body[c] == rb).ToList())
                {
                    foreach (var solid in solids)
                    {
                        if (PushOut(rb, own, solid.bounds, previous[rb])) contacts.Add((own, solid.collider));
                    }
                }
            }
            foreach (var pair in contacts)
            {
                SendPair(pair, contactPairs.Contains(pair) ? "OnCollisionStay" : "OnCollisionEnter", true);
            }
            foreach (var pair in contactPairs.Where(p => !contacts.Contains(p)).ToList())
            {
                if (pair.Item1.Live && pair.Item2.Live) SendPair(pair, "OnCollisionExit", true);
            }
            contactPairs = contacts;

            var triggers = new HashSet<(Collider, Collider)>();
            var boxes = live.ToDictionary(c => c, c => c.bounds);
            foreach (var a in live.Where(c => body[c] != null))
            {
                foreach (var b in live)
                {
                    // A pair of one trigger and one other collider, not both on the same body, each pair once.
                    if (a.isTrigger == b.isTrigger || body[b] == body[a]) continue;
                    if (body[b] != null && b.GetInstanceID() < a.GetInstanceID()) continue;
                    if (boxes[a].Intersects(boxes[b])) triggers.Add((a, b));
                }
            }
            foreach (var pair in triggers.ToList())
            {
                if (pair.Item1.Live && pair.Item2.Live) SendPair(pair, triggerPairs.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", false);
            }
            foreach (var pair in triggerPairs.Where(p => !triggers.Contains(p)).ToList())
            {
                if (pair.Item1.Live && pair.Item2.Live) SendPair(pair, "OnTriggerExit", false);
            }
            triggerPairs = triggers;
        }

        /// <summary>Pushes a moving box out of a solid one along the side it came from; true when they touch.</summary>
        private static bool PushOut(Rigidbody rb, Collider own, Bounds b, Vector3 before)
        {
            const float touch = 0.01f;
            Bounds a = own.bounds;
            if (a.min.z > b.max.z || a.max.z < b.min.z) return false;
            float left = a.max.x - b.min.x, right = b.max.x - a.min.x, down = a.max.y - b.min.y, up = b.max.y - a.min.y;
            if (left < -touch || right < -touch || down < -touch || up < -touch) return false;
            if (left <= 0 || right <= 0 || down <= 0 || up <= 0) return true;
            Vector3 moved = rb.transform.position - before;
            bool wasAbove = a.min.y - moved.y >= b.max.y - touch;
            bool wasBelow = a.max.y - moved.y <= b.min.y + touch;
            bool wasLeft = a.max.x - moved.x <= b.min.x + touch;
            bool wasRight = a.min.x - moved.x >= b.max.x - touch;
            Vector3 v = rb.velocity;
            Vector3 push;
            if (wasAbove || !wasBelow && !wasLeft && !wasRight && up <= Mathf.Min(left, right, down))
            {
                push = Vector3.up * up;
                v.y = Mathf.Max(0, v.y);
            }
            else if (wasBelow || !wasLeft && !wasRight && down <= Mathf.Min(left, right))
            {
                push = Vector3.down * down;
                v.y = Mathf.Min(0, v.y);
            }
            else if (wasLeft || !wasRight && left <= right)
            {
                push = Vector3.left * left;
                v.x = Mathf.Min(0, v.x);
            }
            else
            {
                push = Vector3.right * right;
                v.x = Mathf.Max(0, v.x);
            }
            rb.transform.position += push;
            rb.velocity = v;
            return true;
        }

        private static void SolveJoints()
        {
            for (int iteration = 0; iteration < 4; iteration++)
            {
                foreach (var j in joints.Where(j => j.connectedBody != null && !j.destroyed && j.gameObject.activeInHierarchy))
                {
                    var rb = j.GetComponent<Rigidbody>();
                    Vector3 anchor = j.connectedBody.transform.position;
                    Vector3 offset = j.transform.position - anchor;
                    if (j.restLength < 0) j.restLength = offset.magnitude;
                    // Acts as a rope: it only stops the body getting farther than the distance
                    // measured the first time the joint is solved, while Unity's CharacterJoint
                    // keeps the anchors together and limits rotation.
                    if (!Dynamic(rb) || offset.magnitude <= j.restLength) continue;
                    Vector3 dir = offset.normalized;
                    j.transform.position = anchor + dir * j.restLength;
                    float outward = Vector3.Dot(rb.velocity - j.connectedBody.velocity, dir);
                    if (outward > 0) rb.velocity -= dir * outward;
                }
            }
        }

        private static void SendPair((Collider, Collider) pair, string message, bool collision)
        {
            Deliver(pair.Item1, pair.Item2, message, collision);
            Deliver(pair.Item2, pair.Item1, message, collision);
        }

        private static void Deliver(Collider self, Collider other, string message, bool collision)
        {
            // The Collision carries only the other collider, without the contact points, impulse
            // or relative velocity Unity supplies.
            object argument = collision ? new Collision { collider = other } : (object)other;
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
            {
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (b.enabled && !b.destroyed && go.activeInHierarchy) EngineLoop.Send(b, message, argument);
                }
            }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }

        /// <summary>
        /// The nearest collider box, triggers included as by the engine's default, that the ray enters
        /// within maxDistance (a box holding the origin is not hit).
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (var c in colliders)
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                if (b.Contains(origin)) continue;
                float tMin = 0, tMax = float.MaxValue;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = Get(origin, axis), dir = Get(d, axis), lo = Get(b.min, axis), hi = Get(b.max, axis);
                    if (Mathf.Abs(dir) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tMin) tMin = t1;
                    tMax = Mathf.Min(tMax, t2);
                    miss = tMin > tMax;
                }
                if (miss || tMin > best) continue;
                best = tMin;
                hit = new RaycastHit { point = origin + d * tMin, collider = c };
            }
            return hit.collider != null;
        }

        private static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }
    }
}
