// Part of the stand-in for UnityEngine's physics (plain, in-process): a collider's shape in world space (oriented box,
// sphere, capsule, or the horizontal ground plane of a terrain) with its ray test and its contact test against another
// shape. Contact normals point from the second shape toward the first (the way to push the first one out).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal struct PhysContact
    {
        public Vector3 point, normal;
        public float depth;
    }

    internal struct PhysShape
    {
        public const int Box = 0, Sphere = 1, Capsule = 2, Plane = 3;

        public int kind;
        public Vector3 c, ax, ay, az, h;   // box: centre, unit axes, half extents
        public Vector3 p0, p1;             // sphere (p0 == p1) and capsule: segment
        public float r;                    // sphere and capsule radius; plane: height
        public Vector3 min, max;           // world axis-aligned bounds

        Vector3 Axis(int i) { return i == 0 ? ax : i == 1 ? ay : az; }
        float Half(int i) { return i == 0 ? h.x : i == 1 ? h.y : h.z; }

        // ---- construction ----

        public static PhysShape MakeBox(Transform t, Vector3 localCenter, Vector3 localSize)
        {
            Vector3 s = t.lossyScale;
            Quaternion q = t.rotation;
            PhysShape b = new PhysShape();
            b.kind = Box;
            b.c = t.TransformPoint(localCenter);
            b.ax = q * Vector3.right; b.ay = q * Vector3.up; b.az = q * Vector3.forward;
            b.h = new Vector3(Math.Abs(localSize.x * s.x), Math.Abs(localSize.y * s.y), Math.Abs(localSize.z * s.z)) * 0.5f;
            Vector3 e = new Vector3(
                Math.Abs(b.ax.x) * b.h.x + Math.Abs(b.ay.x) * b.h.y + Math.Abs(b.az.x) * b.h.z,
                Math.Abs(b.ax.y) * b.h.x + Math.Abs(b.ay.y) * b.h.y + Math.Abs(b.az.y) * b.h.z,
                Math.Abs(b.ax.z) * b.h.x + Math.Abs(b.ay.z) * b.h.y + Math.Abs(b.az.z) * b.h.z);
            b.min = b.c - e; b.max = b.c + e;
            return b;
        }

        public static PhysShape MakeCapsule(Vector3 p0, Vector3 p1, float r)
        {
            PhysShape s = new PhysShape();
            s.kind = (p1 - p0).sqrMagnitude < 1e-12f ? Sphere : Capsule;
            s.p0 = p0; s.p1 = p1; s.c = (p0 + p1) * 0.5f; s.r = r;
            Vector3 e = new Vector3(r, r, r);
            s.min = Vector3.Min(p0, p1) - e; s.max = Vector3.Max(p0, p1) + e;
            return s;
        }

        /// <summary>The ground below height y (a half-space, so that what sinks in is pushed back up).</summary>
        public static PhysShape MakePlane(float y)
        {
            PhysShape s = new PhysShape();
            s.kind = Plane; s.r = y; s.c = new Vector3(0f, y, 0f);
            // The ground reaches 1e7 units out in x and z and down to -1e7, whatever the size of
            // the terrain; a Unity terrain's collider ends at the terrain's edges.
            s.min = new Vector3(-1e7f, -1e7f, -1e7f); s.max = new Vector3(1e7f, y, 1e7f);
            return s;
        }

        public bool Overlaps(ref PhysShape o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }

        // ---- ray (d is a unit vector); a ray starting inside the shape does not hit it, as in Unity ----

        public bool Raycast(Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            switch (kind)
            {
                case Box: return RayBox(o, d, maxDist, out t, out n);
                case Sphere: return RaySphere(o, d, p0, r, maxDist, out t, out n);
                case Capsule: return RayCapsule(o, d, maxDist, out t, out n);
                default:
                    // The ground is hit at one flat height r for every x and z, whereas Unity's
                    // TerrainCollider follows the terrain's heightmap.
                    if (o.y <= r || d.y >= -1e-9f) return false;
                    t = (o.y - r) / -d.y; n = Vector3.up;
                    return t <= maxDist;
            }
        }

        bool RayBox(Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            Vector3 rel = o - c;
            float tmin = float.NegativeInfinity, tmax = maxDist;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                Vector3 a = Axis(i);
                float e = Vector3.Dot(a, rel), f = Vector3.Dot(a, d), hi = Half(i);
                if (Math.Abs(f) < 1e-9f)
                {
                    if (Math.Abs(e) > hi) return false;
                    continue;
                }
                float tNear = ((f > 0f ? -hi : hi) - e) / f, tFar = ((f > 0f ? hi : -hi) - e) / f;
                if (tNear > tmin) { tmin = tNear; axis = i; sign = f > 0f ? -1f : 1f; }
                if (tFar < tmax) tmax = tFar;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;
            t = tmin; n = Axis(axis) * sign;
            return true;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 center, float radius, float maxDist, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            Vector3 m = o - center;
            float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - radius * radius;
            if (cc <= 0f || b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            if (t > maxDist) return false;
            n = (o + d * t - center) / radius;
            return true;
        }

        bool RayCapsule(Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            if ((o - ClosestOnSegment(p0, p1, o)).sqrMagnitude <= r * r) return false;
            bool hit = false;
            float best = maxDist, tt; Vector3 nn;
            if (RaySphere(o, d, p0, r, best, out tt, out nn)) { best = tt; n = nn; hit = true; }
            if (RaySphere(o, d, p1, r, best, out tt, out nn)) { best = tt; n = nn; hit = true; }
            Vector3 seg = p1 - p0;
            float len = seg.magnitude;
            Vector3 u = seg / len;
            Vector3 m = o - p0;
            Vector3 dp = d - u * Vector3.Dot(d, u), mp = m - u * Vector3.Dot(m, u);
            float a = Vector3.Dot(dp, dp), b = Vector3.Dot(mp, dp), cc = Vector3.Dot(mp, mp) - r * r;
            if (a > 1e-12f && b * b - a * cc >= 0f)
            {
                tt = (-b - (float)Math.Sqrt(b * b - a * cc)) / a;
                float s = Vector3.Dot(m + d * tt, u);
                if (tt >= 0f && tt <= best && s >= 0f && s <= len)
                {
                    Vector3 p = o + d * tt;
                    best = tt; n = (p - (p0 + u * s)) / r; hit = true;
                }
            }
            t = best;
            return hit;
        }

        static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float l2 = ab.sqrMagnitude;
            if (l2 < 1e-12f) return a;
            float s = Vector3.Dot(p - a, ab) / l2;
            return a + ab * (s < 0f ? 0f : s > 1f ? 1f : s);
        }

        // ---- contacts ----

        /// <summary>Adds the contacts of a against b (normals from b toward a); true when they touch.</summary>
        public static bool Collide(ref PhysShape a, ref PhysShape b, List<PhysContact> list)
        {
            int before = list.Count;
            if (a.kind == Sphere || a.kind == Capsule)
                SpheresVs(ref a, ref b, list, false);
            else if (b.kind == Sphere || b.kind == Capsule)
                SpheresVs(ref b, ref a, list, true);
            else if (a.kind == Box && b.kind == Box)
                BoxBox(ref a, ref b, list);
            else if (a.kind == Box && b.kind == Plane)
                BoxPlane(ref a, b.r, list, false);
            else if (a.kind == Plane && b.kind == Box)
                BoxPlane(ref b, a.r, list, true);
            return list.Count > before;
        }

        // A sphere is one sphere; a capsule is tested as five spheres along its segment (exact against a capsule's
        // segment on the other side).
        static void SpheresVs(ref PhysShape s, ref PhysShape o, List<PhysContact> list, bool flip)
        {
            int n = s.kind == Sphere ? 1 : 5;
            for (int i = 0; i < n; i++)
            {
                Vector3 p = n == 1 ? s.p0 : Vector3.LerpUnclamped(s.p0, s.p1, i / (float)(n - 1));
                SphereVs(p, s.r, ref o, list, flip);
            }
        }

        static void SphereVs(Vector3 s, float r, ref PhysShape o, List<PhysContact> list, bool flip)
        {
            PhysContact k = new PhysContact();
            switch (o.kind)
            {
                case Box:
                {
                    Vector3 rel = s - o.c;
                    Vector3 l = new Vector3(Vector3.Dot(rel, o.ax), Vector3.Dot(rel, o.ay), Vector3.Dot(rel, o.az));
                    bool inside = Math.Abs(l.x) <= o.h.x && Math.Abs(l.y) <= o.h.y && Math.Abs(l.z) <= o.h.z;
                    if (!inside)
                    {
                        Vector3 q = o.c + o.ax * Clamp(l.x, o.h.x) + o.ay * Clamp(l.y, o.h.y) + o.az * Clamp(l.z, o.h.z);
                        Vector3 d = s - q;
                        float d2 = d.sqrMagnitude;
                        if (d2 >= r * r) return;
                        float dist = (float)Math.Sqrt(d2);
                        k.normal = dist > 1e-6f ? d / dist : Vector3.up;
                        k.depth = r - dist; k.point = q;
                    }
                    else
                    {
                        int best = 0; float gap = float.MaxValue;
                        for (int i = 0; i < 3; i++)
                        {
                            float li = i == 0 ? l.x : i == 1 ? l.y : l.z;
                            float g = o.Half(i) - Math.Abs(li);
                            if (g < gap) { gap = g; best = i; }
                        }
                        float lb = best == 0 ? l.x : best == 1 ? l.y : l.z;
                        k.normal = o.Axis(best) * (lb < 0f ? -1f : 1f);
                        k.depth = r + gap; k.point = s + k.normal * gap;
                    }
                    break;
                }
                case Sphere:
                case Capsule:
                {
                    Vector3 q = o.kind == Sphere ? o.p0 : ClosestOnSegment(o.p0, o.p1, s);
                    Vector3 d = s - q;
                    float rr = r + o.r, d2 = d.sqrMagnitude;
                    if (d2 >= rr * rr) return;
                    float dist = (float)Math.Sqrt(d2);
                    k.normal = dist > 1e-6f ? d / dist : Vector3.up;
                    k.depth = rr - dist; k.point = q + k.normal * o.r;
                    break;
                }
                default:
                    k.depth = o.r - (s.y - r);
                    if (k.depth <= 0f) return;
                    k.normal = Vector3.up; k.point = new Vector3(s.x, o.r, s.z);
                    break;
            }
            if (flip) k.normal = -k.normal;
            list.Add(k);
        }

        static float Clamp(float v, float h) { return v < -h ? -h : v > h ? h : v; }

        static void Corners(ref PhysShape b, Vector3[] v)
        {
            for (int i = 0; i < 8; i++)
                v[i] = b.c + b.ax * ((i & 1) != 0 ? b.h.x : -b.h.x) + b.ay * ((i & 2) != 0 ? b.h.y : -b.h.y) + b.az * ((i & 4) != 0 ? b.h.z : -b.h.z);
        }

        static void BoxPlane(ref PhysShape b, float y, List<PhysContact> list, bool flip)
        {
            Vector3[] v = new Vector3[8];
            Corners(ref b, v);
            foreach (Vector3 p in v)
                if (p.y < y)
                    list.Add(new PhysContact { point = p, normal = flip ? Vector3.down : Vector3.up, depth = y - p.y });
        }

        float Support(Vector3 n)
        {
            return Math.Abs(Vector3.Dot(ax, n)) * h.x + Math.Abs(Vector3.Dot(ay, n)) * h.y + Math.Abs(Vector3.Dot(az, n)) * h.z;
        }

        bool Contains(Vector3 p)
        {
            Vector3 rel = p - c;
            const float tol = 1e-4f;
            return Math.Abs(Vector3.Dot(rel, ax)) <= h.x + tol && Math.Abs(Vector3.Dot(rel, ay)) <= h.y + tol && Math.Abs(Vector3.Dot(rel, az)) <= h.z + tol;
        }

        // Separating axes (3 + 3 face axes, 9 edge axes); contacts are the corners of each box inside the other.
        static void BoxBox(ref PhysShape a, ref PhysShape b, List<PhysContact> list)
        {
            Vector3 between = a.c - b.c;
            float bestOverlap = float.MaxValue;
            Vector3 bestN = Vector3.up;
            for (int i = 0; i < 15; i++)
            {
                Vector3 L;
                if (i < 3) L = a.Axis(i);
                else if (i < 6) L = b.Axis(i - 3);
                else
                {
                    L = Vector3.Cross(a.Axis((i - 6) / 3), b.Axis((i - 6) % 3));
                    float m = L.magnitude;
                    if (m < 1e-4f) continue;
                    L /= m;
                }
                float dist = Vector3.Dot(between, L);
                float overlap = a.Support(L) + b.Support(L) - Math.Abs(dist);
                if (overlap < 0f) return;
                if (overlap < bestOverlap - 1e-5f) { bestOverlap = overlap; bestN = dist < 0f ? -L : L; }
            }
            int before = list.Count;
            Vector3[] v = new Vector3[8];
            Corners(ref a, v);
            float ra = a.Support(bestN), rb = b.Support(bestN);
            foreach (Vector3 p in v)
                if (b.Contains(p))
                {
                    float depth = Math.Min(bestOverlap, rb - Vector3.Dot(p - b.c, bestN));
                    if (depth > 0f) list.Add(new PhysContact { point = p, normal = bestN, depth = depth });
                }
            Corners(ref b, v);
            foreach (Vector3 p in v)
                if (a.Contains(p))
                {
                    float depth = Math.Min(bestOverlap, ra + Vector3.Dot(p - a.c, bestN));
                    if (depth > 0f) list.Add(new PhysContact { point = p, normal = bestN, depth = depth });
                }
            if (list.Count == before)   // edge against edge: one point between the two surfaces
                list.Add(new PhysContact { point = a.c - bestN * (ra - bestOverlap * 0.5f), normal = bestN, depth = bestOverlap });
        }
    }
}
