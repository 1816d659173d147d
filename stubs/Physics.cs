// A plain stand-in for Unity's physics (UnityEngine): box colliders as world boxes with rotation
// ignored, ray casts, and the trigger and collision messages of a contact pass each frame. It leaves
// out rigid-body motion: bodies do not move by themselves, and forces only change their velocity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public abstract Bounds bounds { get; }

        /// <summary>The nearest Rigidbody up the hierarchy, or null.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    if (t.TryGetComponent(out Rigidbody body)) { return body; }
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.position + transform.rotation * center, new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z)));
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1;
        public bool freezeRotation { get; set; }

        /// <summary>
        /// Changes velocity at once and even on a kinematic body, whereas Unity applies a force at
        /// the next physics step and ignores forces on kinematic bodies.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += force / mass * (mode == ForceMode.Force ? Time.fixedDeltaTime : 1);
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        static List<Collider> Live() =>
            PlayerLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();

        /// <summary>Every enabled collider the ray meets within maxDistance, one it starts in included.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Live())
            {
                Bounds b = c.bounds;
                // The slab test measures t in units of ray.direction, so a direction that is not
                // unit length scales maxDistance, while Unity normalizes the direction. Colliders
                // the ray starts inside count as hits here, which Unity leaves out.
                float near = 0, far = maxDistance;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (MathF.Abs(d[i]) < 1e-8f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) { near = far + 1; }
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far) { hits.Add(new RaycastHit { collider = c }); }
            }
            return hits.ToArray();
        }

        /// <summary>Sends OnTriggerEnter, OnTriggerStay, OnTriggerExit and OnCollisionEnter for the
        /// pairs of world boxes that touch, each side's object getting the other side's collider.</summary>
        internal static void Contacts()
        {
            var now = new Dictionary<(Collider, Collider), bool>();
            var live = Live().OrderBy(c => c.id).ToList();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra != null && ra == rb || !a.bounds.Intersects(b.bounds)) { continue; }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? ra == null && rb == null : !(ra != null && !ra.isKinematic || rb != null && !rb.isKinematic)) { continue; }
                    bool entered = !touching.ContainsKey((a, b));
                    now[(a, b)] = trigger;
                    if (trigger)
                    {
                        if (entered) { Both(a, b, "OnTriggerEnter", x => x); }
                        Both(a, b, "OnTriggerStay", x => x);
                    }
                    else if (entered) { Both(a, b, "OnCollisionEnter", x => new Collision { collider = x }); }
                }
            }
            foreach (var pair in touching.Where(p => p.Value && !now.ContainsKey(p.Key))) { Both(pair.Key.Item1, pair.Key.Item2, "OnTriggerExit", x => x); }
            touching = now;
        }

        static void Both(Collider a, Collider b, string message, Func<Collider, object> arg)
        {
            if (a.gameObject.activeInHierarchy) { a.gameObject.SendMessage(message, arg(b), SendMessageOptions.DontRequireReceiver); }
            if (b.gameObject.activeInHierarchy) { b.gameObject.SendMessage(message, arg(a), SendMessageOptions.DontRequireReceiver); }
        }
    }
}
