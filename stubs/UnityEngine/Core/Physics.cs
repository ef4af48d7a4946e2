// Stand-in for Unity's engine (not Unity): bodies, axis-aligned box colliders, contacts and raycasts.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;
        internal Vector3 pending;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float m = mass > 0 ? mass : 1;
            if (mode == ForceMode.Force)
                pending += force / m;
            else if (mode == ForceMode.Acceleration)
                pending += force;
            else if (mode == ForceMode.Impulse)
                velocity += force / m;
            else
                velocity += force;
        }

        /// <summary>
        /// Teleports the transform at once, whereas Unity applies MovePosition during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 p)
        {
            position = p;
        }
    }

    // An axis-aligned box
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size => extents * 2;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Contains(Vector3 p) => Intersects(new Bounds(p, Vector3.zero));

        // Touching counts
        public bool Intersects(Bounds b)
        {
            Vector3 d = center - b.center, e = extents + b.extents;
            return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) <= e.z;
        }
    }

    // A plain Collider is a unit box scaled by the transform; rotation is ignored
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        /// <summary>
        /// Looks only on the collider's own object, while Unity also finds a Rigidbody on a parent.
        /// </summary>
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 abs = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
                return new Bounds(transform.position + Vector3.Scale(LocalCenter(), s), Vector3.Scale(LocalSize(), abs));
            }
        }

        internal virtual Vector3 LocalCenter() => Vector3.zero;
        internal virtual Vector3 LocalSize() => Vector3.one;
        internal bool live => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter() => center;
        internal override Vector3 LocalSize() => size;
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        // The nearest box hit; boxes holding the origin are passed through
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity)
        {
            hit = default;
            Vector3 d = direction.normalized;
            if (d == Vector3.zero)
                return false;
            float best = maxDistance;
            foreach (Component c in Host.components.ToArray())
            {
                if (!(c is Collider col) || !col.live)
                    continue;
                Bounds b = col.bounds;
                if (b.Contains(origin) || !Slab(origin, d, b, best, out float t))
                    continue;
                best = t;
                hit = new RaycastHit { collider = col, distance = t, point = origin + d * t };
            }
            return hit.collider != null;
        }

        static bool Slab(Vector3 o, Vector3 d, Bounds b, float max, out float t)
        {
            float near = 0, far = max;
            Vector3 lo = b.min, hi = b.max;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far)
                    return false;
            }
            t = near;
            return true;
        }
    }

    public static partial class Host
    {
        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y) => ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
            public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) * 397 ^ RuntimeHelpers.GetHashCode(p.Item2);
        }

        // Pairs in contact, the older collider first
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>(new PairComparer());

        static partial void ResetEngine()
        {
            contacts.Clear();
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Screen.width = 1920;
            Screen.height = 1080;
        }

        static partial void StepPhysics(float dt)
        {
            List<Collider> cols = new List<Collider>();
            List<int> bodies = new List<int>();
            foreach (Component c in components.ToArray())
            {
                if (c is Rigidbody rb && !rb.destroyed && rb.gameObject.activeInHierarchy)
                {
                    if (!rb.isKinematic)
                    {
                        rb.velocity += rb.pending * dt;
                        if (rb.useGravity)
                            rb.velocity += Physics.gravity * dt;
                        rb.velocity *= Mathf.Clamp01(1 - rb.drag * dt);
                        rb.transform.position += rb.velocity * dt;
                    }
                    rb.pending = Vector3.zero;
                }
                else if (c is Collider col && col.live)
                {
                    cols.Add(col);
                }
            }
            // Boxes taken once per step, after the bodies moved
            Bounds[] box = new Bounds[cols.Count];
            bool[] dyn = new bool[cols.Count];
            for (int k = 0; k < cols.Count; k++)
            {
                box[k] = cols[k].bounds;
                dyn[k] = cols[k].attachedRigidbody != null;
                if (dyn[k])
                    bodies.Add(k);
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(new PairComparer());
            foreach (int i in bodies)
            {
                for (int j = 0; j < cols.Count; j++)
                {
                    // A pair of two bodies is met twice: take it once
                    if (j == i || (j < i && dyn[j]) || !box[i].Intersects(box[j]))
                        continue;
                    Collider a = cols[Math.Min(i, j)], b = cols[Math.Max(i, j)];
                    if (a.gameObject == b.gameObject || !a.live || !b.live || Nested(a.transform, b.transform) || Nested(b.transform, a.transform))
                        continue;
                    now.Add((a, b));
                    bool fresh = !contacts.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (fresh)
                        {
                            SendToObject(a.gameObject, "OnTriggerEnter", b);
                            SendToObject(b.gameObject, "OnTriggerEnter", a);
                        }
                    }
                    else
                    {
                        Separate(a, b);
                        box[i] = cols[i].bounds;
                        box[j] = cols[j].bounds;
                        // Collision messages go out even when both bodies are kinematic or the
                        // only body is kinematic, where Unity sends none.
                        if (fresh)
                        {
                            SendToObject(a.gameObject, "OnCollisionEnter", new Collision { collider = b, rigidbody = b.attachedRigidbody });
                            SendToObject(b.gameObject, "OnCollisionEnter", new Collision { collider = a, rigidbody = a.attachedRigidbody });
                        }
                    }
                    // Put away by its own message: forgotten
                    if (!a.live || !b.live)
                        now.Remove((a, b));
                }
            }
            // Pairs no longer touching; those with a collider gone or put away are dropped silently
            foreach ((Collider a, Collider b) in contacts)
            {
                // Only trigger pairs get an exit message; this stub never sends OnCollisionExit,
                // OnCollisionStay or OnTriggerStay, which Unity does send.
                if (now.Contains((a, b)) || !a.live || !b.live || !(a.isTrigger || b.isTrigger))
                    continue;
                SendToObject(a.gameObject, "OnTriggerExit", b);
                SendToObject(b.gameObject, "OnTriggerExit", a);
            }
            contacts = now;
        }

        // A collider on a child of a body's object belongs to that body
        static bool Nested(Transform child, Transform parent)
        {
            for (Transform t = child.parent; t != null; t = t.parent)
                if (t == parent)
                    return true;
            return false;
        }

        // Pushes the dynamic bodies apart along the axis of least overlap
        static void Separate(Collider a, Collider b)
        {
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
            if (!da && !db)
                return;
            Bounds ba = a.bounds, bb = b.bounds;
            int axis = 0;
            float depth = Mathf.Infinity;
            for (int k = 0; k < 3; k++)
            {
                float p = ba.extents[k] + bb.extents[k] - Mathf.Abs(ba.center[k] - bb.center[k]);
                if (p < depth)
                {
                    depth = p;
                    axis = k;
                }
            }
            if (depth <= 0)
                return;
            Vector3 n = Vector3.zero;
            n[axis] = ba.center[axis] >= bb.center[axis] ? 1 : -1;
            float share = da && db ? 0.5f : 1;
            if (da)
                Push(ra, n, depth * share);
            if (db)
                Push(rb, -n, depth * share);
        }

        // Moves a body along n and takes away its speed against n
        static void Push(Rigidbody r, Vector3 n, float d)
        {
            r.transform.position += n * d;
            float v = Vector3.Dot(r.velocity, n);
            if (v < 0)
                r.velocity -= n * v;
        }
    }
}
