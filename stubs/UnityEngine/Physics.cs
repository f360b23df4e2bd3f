// Stand-in for Unity's physics (Physics, Rigidbody, the colliders, RaycastHit, Collision): plain, with real triggers.
// Colliders have axis-aligned bounds from their transform; each fixed step moves the rigidbodies by their velocity
// (with gravity), then sends the trigger and collision messages for bounds that overlap (one that returns an IEnumerator
// runs as a coroutine of its component, as the engine does); casts answer against each
// collider's box turned with its object (a tilted slab gives a tilted normal).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>The collider's box in its object's local space.</summary>
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);

        public virtual Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                var world = new Bounds(m.MultiplyPoint3x4(local.min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z);
                    world.Encapsulate(m.MultiplyPoint3x4(corner));
                }
                return world;
            }
        }

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// A sphere is handled as its bounding cube in overlaps and casts, so rays can hit near the
        /// cube's corners; Unity tests the round sphere.
        /// </summary>
        internal override Bounds LocalBounds => new Bounds(center, Vector3.one * radius * 2f);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Bounds LocalBounds
        {
            get
            {
                Vector3 size = Vector3.one * radius * 2f;
                // A capsule is handled as this box in casts, and as a box in overlaps, unlike
                // Unity, which uses the rounded shape.
                size[direction] = Mathf.Max(height, radius * 2f);
                return new Bounds(center, size);
            }
        }

        /// <summary>The box around the capsule's two end spheres: turning it about its own axis leaves it as it is.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 axis = Vector3.zero;
                axis[direction] = Mathf.Max(height / 2f - radius, 0f);
                Vector3 scale = transform.lossyScale;
                var box = new Bounds(transform.TransformPoint(center + axis), Vector3.zero);
                box.Encapsulate(transform.TransformPoint(center - axis));
                box.Expand(2f * radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z))));
                return box;
            }
        }
    }

    /// <summary>
    /// The empty body keeps Collider's unit cube as the shape, whatever the mesh; Unity collides
    /// against the mesh itself.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>
        /// MovePosition and MoveRotation set the transform at once here; Unity applies them during
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;

    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        /// <summary>
        /// Both gameObject and transform always come from the other collider here; Unity's
        /// Collision gives the rigidbody's object and transform when the other collider has a
        /// rigidbody.
        /// </summary>
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        /// <summary>
        /// Stored only: steps and casts always read the current transforms.
        /// </summary>
        public static bool autoSyncTransforms { get; set; }
        public static bool queriesHitTriggers { get; set; } = true;

        private static IEnumerable<Collider> AllColliders()
            => EngineLoop.FindObjects(typeof(Collider)).Cast<Collider>().Where(c => c.Live);

        /// <summary>One fixed step: rigidbodies move, then the overlap messages go out.</summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            Rigidbody[] bodies = EngineLoop.FindObjects(typeof(Rigidbody)).Cast<Rigidbody>().ToArray();
            foreach (Rigidbody body in bodies)
            {
                if (body.isKinematic) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                // Only velocity and gravity move a body here: no drag, no spin from
                // angularVelocity and no push-back from contacts, so bodies pass through each
                // other, unlike in Unity.
                body.transform.position += body.velocity * dt;
            }
            Collider[] all = AllColliders().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            // Any collider with a rigidbody, kinematic or not, can start a pair here, so a
            // kinematic body touching a static collider gets collision messages; Unity sends
            // collision messages only when a non-kinematic rigidbody is involved.
            foreach (Collider a in all.Where(c => c.attachedRigidbody != null))
            {
                Bounds ba = a.bounds;
                foreach (Collider b in all)
                {
                    if (a == b || a.attachedRigidbody == b.attachedRigidbody || !ba.Intersects(b.bounds)) continue;
                    if (now.Contains((b, a))) continue;
                    now.Add((a, b));
                }
            }
            foreach (var pair in now) Notify(pair, touching.Contains(pair) || touching.Contains((pair.Item2, pair.Item1)) ? "Stay" : "Enter");
            foreach (var pair in touching.ToArray())
                if (!now.Contains(pair) && !now.Contains((pair.Item2, pair.Item1)) && pair.Item1.Live && pair.Item2.Live) Notify(pair, "Exit");
            touching = now;
        }

        private static void Notify((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Send(pair.a, pair.b, trigger, "On" + (trigger ? "Trigger" : "Collision") + phase);
            Send(pair.b, pair.a, trigger, "On" + (trigger ? "Trigger" : "Collision") + phase);
        }

        private static void Send(Collider to, Collider other, bool trigger, string message)
        {
            object arg = other;
            if (!trigger)
            {
                // The contact is the point of the other's box nearest to this collider's centre.
                Vector3 point = other.bounds.ClosestPoint(to.bounds.center);
                var contact = new ContactPoint { point = point, normal = (to.bounds.center - point).normalized, otherCollider = other };
                arg = new Collision { collider = other, contacts = new[] { contact } };
            }
            var receivers = new List<GameObject> { to.gameObject };
            Rigidbody body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) receivers.Add(body.gameObject);
            foreach (GameObject go in receivers)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    if (!mb.destroyed && Messages.Send(mb, message, arg) is IEnumerator routine) mb.StartCoroutine(routine);
        }

        private static bool Hits(Collider c, int layerMask, QueryTriggerInteraction query)
            => ((1 << c.gameObject.layer) & layerMask) != 0
               && (!c.isTrigger || query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers));

        private static IEnumerable<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) yield break;
            foreach (Collider c in AllColliders().ToArray())
            {
                if (!Hits(c, layerMask, query)) continue;
                // The cast is made in the frame of the collider's box, turned with its object.
                Bounds local = c.LocalBounds;
                Quaternion turn = c.transform.rotation, back = Quaternion.Inverse(turn);
                var b = new Bounds(Vector3.zero, Vector3.Scale(local.size, c.transform.lossyScale));
                // Growing the box by the radius on each side gives it square edges and corners, so
                // a sphere cast near them hits sooner than Unity's round sweep.
                b.Expand(radius * 2f);
                Vector3 from = back * (origin - c.transform.TransformPoint(local.center));
                if (b.Contains(from)) continue;
                if (!Slab(from, back * dir, b, out float distance, out Vector3 normal) || distance > maxDistance) continue;
                normal = turn * normal;
                yield return new RaycastHit { collider = c, distance = distance, normal = normal, point = origin + dir * distance - normal * radius };
            }
        }

        /// <summary>Where a ray from outside first meets a box, and the face it meets.</summary>
        private static bool Slab(Vector3 origin, Vector3 dir, Bounds b, out float distance, out Vector3 normal)
        {
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(dir[axis]) < 1e-8f)
                {
                    if (origin[axis] < b.min[axis] || origin[axis] > b.max[axis]) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (b.min[axis] - origin[axis]) / dir[axis];
                float t2 = (b.max[axis] - origin[axis]) / dir[axis];
                float near = Mathf.Min(t1, t2);
                if (near > tMin)
                {
                    tMin = near;
                    normal = Vector3.zero;
                    normal[axis] = dir[axis] > 0f ? -1f : 1f;
                }
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            }
            distance = tMin;
            return tMin <= tMax && tMin >= 0f;
        }

        private static bool First(IEnumerable<RaycastHit> hits, out RaycastHit hitInfo)
        {
            RaycastHit[] sorted = hits.OrderBy(h => h.distance).ToArray();
            hitInfo = sorted.FirstOrDefault();
            return sorted.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => First(Cast(origin, direction, 0f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal), out hitInfo);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
            => First(Cast(ray.origin, ray.direction, 0f, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal), out hitInfo);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
            => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
            => First(Cast(start, end - start, 0f, (end - start).magnitude, layerMask, queryTriggerInteraction), out hitInfo);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => First(Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal), out hitInfo);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => First(Cast(origin, direction, radius, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal), out hitInfo);

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
            => Cast(origin, direction, radius, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();

        internal static void Reset() => touching.Clear();
    }
}
