// Stand-in for the Unity engine: plain physics (gravity, a ground plane at y = 0, box triggers, ray casts).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        internal Vector3 Force;
        public float mass { get; set; } = 1;
        public bool isKinematic { get; set; }
        public float drag { get; set; }
        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force)
        {
            Force += force;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        internal virtual (Vector3 min, Vector3 max) Bounds => (transform.position, transform.position);
    }

    /// <summary> An axis-aligned box from its transform; rotation is ignored. </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override (Vector3 min, Vector3 max) Bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + Vector3.Scale(s, center);
                Vector3 half = Vector3.Scale(size, s) * 0.5f;
                half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
                return (c - half, c + half);
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(int, int)> _ignored = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                _ignored.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
            }
            else
            {
                _ignored.Remove((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => _ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Vector3 d = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                (Vector3 min, Vector3 max) = c.Bounds;
                // Unity's ray casts do not report a collider whose inside holds the origin, but
                // starting near at 0 here reports it. Unity's RaycastAll also skips the Ignore
                // Raycast layer by default and fills in hit point and distance, and this stub does
                // neither.
                float near = 0, far = maxDistance;
                if (Slab(origin.x, d.x, min.x, max.x, ref near, ref far) && Slab(origin.y, d.y, min.y, max.y, ref near, ref far)
                    && Slab(origin.z, d.z, min.z, max.z, ref near, ref far))
                {
                    hits.Add(new RaycastHit { collider = c });
                }
            }
            return hits.ToArray();
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-6f)
            {
                return o >= min && o <= max;
            }
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        static List<Collider> Colliders() => Host.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<Collider>()).ToList();

        /// <summary> Moves the bodies, holds them on the ground, then sends trigger enter, stay and exit to both objects. </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Host.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<Rigidbody>()).ToArray())
            {
                if (!body.isKinematic)
                {
                    body.velocity = (body.velocity + (gravity + body.Force * (1f / Math.Max(body.mass, 1e-3f))) * dt) * Math.Max(0, 1 - body.drag * dt);
                    body.transform.position += body.velocity * dt;
                    Collider box = body.GetComponent<Collider>();
                    float bottom = box != null ? box.Bounds.min.y : body.transform.position.y;
                    if (bottom < 0 && !GetIgnoreLayerCollision(body.gameObject.layer, 0))
                    {
                        body.transform.position += new Vector3(0, -bottom, 0);
                        body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                    }
                }
                body.Force = Vector3.zero;
            }
            List<Collider> colliders = Colliders();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (Collider other in colliders)
                {
                    // Unity suppresses trigger events between layers set to ignore each other, but
                    // this stub applies IgnoreLayerCollision only to the ground plane and checks
                    // no layers here.
                    if (other.gameObject == trigger.gameObject || touching.Contains((other, trigger))
                        || (trigger.GetComponent<Rigidbody>() == null && other.GetComponent<Rigidbody>() == null) || !Overlap(trigger, other))
                    {
                        continue;
                    }
                    touching.Add((trigger, other));
                    string message = _touching.Contains((trigger, other)) || _touching.Contains((other, trigger)) ? "OnTriggerStay" : "OnTriggerEnter";
                    Send(trigger, other, message);
                }
            }
            foreach ((Collider a, Collider b) in _touching.Where(p => !touching.Contains(p) && !touching.Contains((p.Item2, p.Item1))))
            {
                if (a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Send(a, b, "OnTriggerExit");
                }
            }
            _touching = touching;
        }

        static bool Overlap(Collider a, Collider b)
        {
            (Vector3 amin, Vector3 amax) = a.Bounds;
            (Vector3 bmin, Vector3 bmax) = b.Bounds;
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        static void Send(Collider a, Collider b, string message)
        {
            // Unity also sends trigger messages to disabled behaviours, but the stub skips them on
            // both objects.
            foreach (MonoBehaviour m in a.gameObject.Components.OfType<MonoBehaviour>().Where(m => m.enabled).ToArray())
            {
                Host.Run(m, message, b);
            }
            foreach (MonoBehaviour m in b.gameObject.Components.OfType<MonoBehaviour>().Where(m => m.enabled).ToArray())
            {
                Host.Run(m, message, a);
            }
        }

        internal static void Reset()
        {
            _ignored.Clear();
            _touching.Clear();
        }
    }
}
