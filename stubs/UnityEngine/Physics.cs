// Stand-in for UnityEngine's Physics, colliders, Rigidbody, RaycastHit and LayerMask (the Unity engine isn't here): written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            string[] fixedNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "FloorLayer",
                "WallsLayer", "BulletTargetLayer", "EnemyBodiesLayer", "PlayerLayer", "FingerTargetLayer", "SamanLayer" };
            Array.Copy(fixedNames, names, fixedNames.Length);
        }
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    // A collider's world shape: an oriented box (half extents h) or a segment a-b swept by radius r (a sphere when a == b).
    internal struct Shape
    {
        public bool box;
        public Vector3 c, h, a, b;
        public Quaternion q, iq;
        public float r, br;

        public static Shape Box(Vector3 c, Quaternion q, Vector3 h) =>
            new Shape { box = true, c = c, q = q, iq = Quaternion.Inverse(q), h = h, a = c, b = c, br = h.magnitude };
        public static Shape Capsule(Vector3 a, Vector3 b, float r) =>
            new Shape { c = (a + b) * 0.5f, a = a, b = b, r = r, br = (b - a).magnitude * 0.5f + r, q = Quaternion.identity, iq = Quaternion.identity };

        public Vector3 CoreClosest(Vector3 p)
        {
            if (box)
            {
                Vector3 l = iq * (p - c);
                return c + q * new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            }
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            return len2 < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        public float CoreDist2(Vector3 p) => (p - CoreClosest(p)).sqrMagnitude;

        public bool Overlaps(in Shape o)
        {
            float rr = br + o.br;
            if ((c - o.c).sqrMagnitude > rr * rr) return false;
            if (box && o.box) return BoxBox(this, o);
            Shape seg = box ? o : this, other = box ? this : o;
            rr = r + o.r;
            return SegmentDist2(seg, other) <= rr * rr;
        }

        // The squared distance to a convex core varies convexly along the segment: a ternary search finds its minimum.
        static float SegmentDist2(in Shape seg, in Shape other)
        {
            Vector3 ab = seg.b - seg.a;
            if (ab.sqrMagnitude < 1e-12f) return other.CoreDist2(seg.a);
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 24; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (other.CoreDist2(seg.a + ab * m1) <= other.CoreDist2(seg.a + ab * m2)) hi = m2; else lo = m1;
            }
            return other.CoreDist2(seg.a + ab * ((lo + hi) * 0.5f));
        }

        static bool BoxBox(in Shape x, in Shape y)
        {
            Vector3[] ax = { x.q * Vector3.right, x.q * Vector3.up, x.q * Vector3.forward };
            Vector3[] ay = { y.q * Vector3.right, y.q * Vector3.up, y.q * Vector3.forward };
            Vector3 d = y.c - x.c;
            for (int i = 0; i < 15; i++)
            {
                Vector3 l = i < 3 ? ax[i] : i < 6 ? ay[i - 3] : Vector3.Cross(ax[(i - 6) / 3], ay[(i - 6) % 3]);
                if (l.sqrMagnitude < 1e-8f) continue;
                if (Mathf.Abs(Vector3.Dot(d, l)) > Extent(ax, x.h, l) + Extent(ay, y.h, l)) return false;
            }
            return true;
        }

        static float Extent(Vector3[] axes, Vector3 h, Vector3 l) =>
            Mathf.Abs(Vector3.Dot(axes[0], l)) * h.x + Mathf.Abs(Vector3.Dot(axes[1], l)) * h.y + Mathf.Abs(Vector3.Dot(axes[2], l)) * h.z;

        // Distance along the unit ray to the surface, or -1 (a ray starting inside does not hit, as in Unity).
        public float Ray(Vector3 o, Vector3 d, out Vector3 n)
        {
            n = Vector3.zero;
            if (box)
            {
                Vector3 lo = iq * (o - c), ld = iq * d;
                float tn = float.NegativeInfinity, tf = float.PositiveInfinity;
                int axis = 0;
                for (int i = 0; i < 3; i++)
                {
                    if (Mathf.Abs(ld[i]) < 1e-12f) { if (Mathf.Abs(lo[i]) > h[i]) return -1f; continue; }
                    float t1 = (-h[i] - lo[i]) / ld[i], t2 = (h[i] - lo[i]) / ld[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tn) { tn = t1; axis = i; }
                    if (t2 < tf) tf = t2;
                }
                if (tn > tf || tn < 0f) return -1f;
                Vector3 ln = Vector3.zero;
                ln[axis] = ld[axis] > 0f ? -1f : 1f;
                n = q * ln;
                return tn;
            }
            if (CoreDist2(o) <= r * r) return -1f;
            float best = -1f;
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 > 1e-12f)
            {
                Vector3 u = ab / Mathf.Sqrt(len2), oa = o - a;
                Vector3 dp = d - u * Vector3.Dot(d, u), op = oa - u * Vector3.Dot(oa, u);
                float A = dp.sqrMagnitude, B = Vector3.Dot(dp, op), C = op.sqrMagnitude - r * r, disc = B * B - A * C;
                if (A > 1e-12f && disc >= 0f)
                {
                    float t = (-B - Mathf.Sqrt(disc)) / A, y = Vector3.Dot(oa + d * t, u);
                    if (t >= 0f && y >= 0f && y * y <= len2) { best = t; n = (op + dp * t).normalized; }
                }
            }
            for (int i = 0; i < 2; i++)
            {
                Vector3 oc = o - (i == 0 ? a : b);
                float bb = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - r * r, disc = bb * bb - cc;
                if (bb > 0f || disc < 0f) continue;
                float t = -bb - Mathf.Sqrt(disc);
                if (best < 0f || t < best) { best = t; n = (oc + d * t).normalized; }
            }
            return best;
        }
    }

    public abstract class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        protected Collider() { all.Add(this); }
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal abstract Shape GetShape();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Shape GetShape()
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            return Shape.Box(transform.TransformPoint(center), transform.rotation, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Shape GetShape()
        {
            Vector3 s = transform.lossyScale, p = transform.TransformPoint(center);
            return Shape.Capsule(p, p, radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Shape GetShape()
        {
            Vector3 s = transform.lossyScale, axis = Vector3.zero, p = transform.TransformPoint(center);
            axis[direction] = 1f;
            float r = 0f;
            for (int i = 0; i < 3; i++) if (i != direction) r = Mathf.Max(r, Mathf.Abs(s[i]));
            r *= radius;
            float half = Mathf.Max(0f, height * Mathf.Abs(s[direction]) * 0.5f - r);
            Vector3 w = transform.rotation * axis * half;
            return Shape.Capsule(p - w, p + w, r);
        }
    }

    public class Rigidbody : Component
    {
        const float Skin = 0.005f, Lift = 0.25f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            velocity += mode == ForceMode.Force ? force * (Time.fixedDeltaTime / m) : mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime
                : mode == ForceMode.Impulse ? force / m : force;
        }

        internal override void EngineFixedUpdate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Mathf.Max(0f, 1f - drag * dt);
            angularVelocity *= Mathf.Max(0f, 1f - angularDrag * dt);
            float w = angularVelocity.magnitude;
            if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
            Vector3 from = transform.position, to = from + velocity * dt;
            if (detectCollisions && (to - from).sqrMagnitude > 1e-12f)
            {
                // Cast from a little above the old place, so that a body set just below a surface still lands on it.
                Vector3 o = from + Vector3.up * Lift, seg = to - o;
                float len = seg.magnitude;
                if (len > 1e-6f && Physics.Cast(o, seg / len, len + Skin, ~(1 << gameObject.layer), this, out RaycastHit hit))
                {
                    float under = Skin - Vector3.Dot(to - hit.point, hit.normal);
                    if (under > 0f) to += hit.normal * under;
                    float vn = Vector3.Dot(velocity, hit.normal);
                    if (vn < 0f) velocity -= hit.normal * vn;
                    // A body resting on a surface slows by friction (the default material's 0.6 under gravity).
                    Vector3 slide = velocity - hit.normal * Vector3.Dot(velocity, hit.normal);
                    if (hit.normal.y > 0.5f && slide.sqrMagnitude > 1e-8f) velocity -= slide * Mathf.Min(1f, 0.6f * -Physics.gravity.y * dt / slide.magnitude);
                }
            }
            transform.position = to;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        static Dictionary<long, (Collider, Collider)> pairs = new Dictionary<long, (Collider, Collider)>();

        static List<Collider> Live(int mask)
        {
            var list = new List<Collider>();
            Collider.all.RemoveAll(c => !c);
            foreach (var c in Collider.all)
                if (c.enabled && (object)c.gameObject != null && c.gameObject.activeInHierarchy && ((1 << c.gameObject.layer) & mask) != 0) list.Add(c);
            return list;
        }

        static bool Under(Transform t, Transform root)
        {
            for (; (object)t != null; t = t.parent) if (ReferenceEquals(t, root)) return true;
            return false;
        }

        // Casts against the live colliders in mask; self (a falling body) skips its own colliders and triggers.
        internal static bool Cast(Vector3 origin, Vector3 dir, float maxDistance, int mask, Rigidbody self, out RaycastHit hit)
        {
            hit = default;
            bool found = false;
            if (dir.sqrMagnitude < 1e-12f) return false;
            dir = dir.normalized;
            foreach (var c in Live(mask))
            {
                if ((c.isTrigger && self != null) || (self != null && Under(c.transform, self.transform))) continue;
                Shape s = c.GetShape();
                Vector3 v = s.c - origin;
                float tc = Mathf.Clamp(Vector3.Dot(v, dir), 0f, maxDistance);
                if ((v - dir * tc).sqrMagnitude > s.br * s.br) continue;
                float t = s.Ray(origin, dir, out Vector3 n);
                if (t < 0f || t > maxDistance) continue;
                var h = new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c };
                if (!found || t < hit.distance) { hit = h; found = true; }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, maxDistance, layerMask, null, out _);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, maxDistance, layerMask, null, out hitInfo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray.origin, ray.direction, maxDistance, layerMask, null, out hitInfo);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            Shape sphere = Shape.Capsule(position, position, radius);
            var found = new List<Collider>();
            foreach (var c in Live(layerMask))
                if (sphere.Overlaps(c.GetShape())) found.Add(c);
            return found.ToArray();
        }

        internal static void EngineFixedStep()
        {
            var cs = Live(AllLayers);
            int n = cs.Count;
            var shapes = new Shape[n];
            var bodies = new Rigidbody[n];
            var trigger = new bool[n];
            for (int i = 0; i < n; i++) { shapes[i] = cs[i].GetShape(); bodies[i] = cs[i].attachedRigidbody; trigger[i] = cs[i].isTrigger; }
            var now = new Dictionary<long, (Collider, Collider)>();
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n && trigger[i]; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (j == i || (trigger[j] && j < i) || (ra == null && rb == null) || ReferenceEquals(ra, rb)) continue;
                    if ((ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions)) continue;
                    if (!shapes[i].Overlaps(shapes[j])) continue;
                    int ia = cs[i].GetInstanceID(), ib = cs[j].GetInstanceID();
                    now[ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia] = (cs[i], cs[j]);
                }
            var old = pairs;
            pairs = now;
            var live = new HashSet<Collider>(cs, ReferenceEqualityComparer.Instance);
            foreach (var kv in old)
                if (!now.ContainsKey(kv.Key) && live.Contains(kv.Value.Item1) && live.Contains(kv.Value.Item2)) Send("OnTriggerExit", kv.Value);
            foreach (var kv in now)
                if (!old.ContainsKey(kv.Key)) Send("OnTriggerEnter", kv.Value);
        }

        static void Send(string method, (Collider, Collider) pair)
        {
            SendTo(method, pair.Item1, pair.Item2);
            SendTo(method, pair.Item2, pair.Item1);
        }

        static void SendTo(string method, Collider self, Collider other)
        {
            if (self == null || other == null) return;
            GameObject go = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            GameObject.EngineSendMessage(go, method, other);
            if (body != null && body.gameObject != go) GameObject.EngineSendMessage(body.gameObject, method, other);
        }
    }
}
