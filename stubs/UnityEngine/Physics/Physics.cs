// Stand-in for UnityEngine's Physics (plain, in-process): gravity, Raycast against the scene's enabled colliders with a
// layer mask, and the fixed step (Simulate, called by the core's loop after the FixedUpdate messages): wheels push
// their bodies, bodies are integrated, then each body's solid colliders are tested against the other colliders;
// overlaps are pushed apart and their approach stopped (impulses with friction at the contact points), and
// OnCollisionEnter/Stay/Exit(Collision) and OnTriggerEnter/Stay/Exit(Collider) are sent to both sides (to the Rigidbody's
// object for the colliders of a body). Colliders on an object carrying an enabled WheelCollider are left to the
// wheel for solid contacts (they still raise triggers).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        const int DefaultRaycastLayers = ~(1 << 2);   // all but "Ignore Raycast"
        /// <summary>
        /// Every contact in the solve below uses this one friction value and no bounce. Unity
        /// instead combines the friction and bounciness of the two colliders' physic materials.
        /// </summary>
        const float Friction = 0.6f, Slop = 0.005f;
        const int Iterations = 8;

        // ---- registry: every collider and body made; those of live scene objects are used ----

        static readonly List<Collider> s_Colliders = new List<Collider>();
        static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
        static bool s_Added = true;
        static int s_RefreshFrame = -1;

        internal static void Register(Collider c) { s_Colliders.Add(c); s_Added = true; }
        internal static void Register(Rigidbody b) { s_Bodies.Add(b); s_Added = true; }

        static void Refresh(bool force)
        {
            if (!force && !s_Added && s_RefreshFrame == Time.frameCount) return;
            HashSet<GameObject> scene = new HashSet<GameObject>(EngineLoop.AllGameObjects, ReferenceEqualityComparer.Instance);
            s_Colliders.RemoveAll(c => c == null || (object)c.m_GameObject == null || !scene.Contains(c.m_GameObject));
            s_Bodies.RemoveAll(b => b == null || (object)b.m_GameObject == null || !scene.Contains(b.m_GameObject));
            s_Added = false;
            s_RefreshFrame = Time.frameCount;
        }

        static bool Live(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        // ---- ray casts ----

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // UseGlobal always counts as hitting triggers here; no global setting is read. In
            // Unity, UseGlobal follows Physics.queriesHitTriggers, which is true by default, so
            // the two agree only while that setting stays at its default.
            return Cast(origin, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction != QueryTriggerInteraction.Ignore);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction != QueryTriggerInteraction.Ignore);
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Cast(ray.origin, ray.direction, out hit, maxDistance, layerMask, queryTriggerInteraction != QueryTriggerInteraction.Ignore);
        }

        internal static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, bool hitTriggers)
        {
            hitInfo = default(RaycastHit);
            float len = direction.magnitude;
            if (len < 1e-9f || !(maxDistance > 0f)) return false;
            Vector3 d = direction / len;
            Refresh(false);
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in s_Colliders)
            {
                if (c == null || ((1 << c.gameObject.layer) & layerMask) == 0 || (c.isTrigger && !hitTriggers) || !Live(c)) continue;
                PhysShape s;
                if (c.GetShape(out s)) Hit(c, ref s, origin, d, ref best, ref found, ref hitInfo);
            }
            return found;
        }

        /// <summary>A wheel's cast during the step, against the step's shapes (all layers, no triggers), skipping the
        /// colliders of the wheel's body and of its own object.</summary>
        internal static bool WheelCast(Vector3 origin, Vector3 d, out RaycastHit hitInfo, float maxDistance, Rigidbody body, Collider wheel)
        {
            hitInfo = default(RaycastHit);
            Vector3 end = origin + d * maxDistance, lo = Vector3.Min(origin, end), hi = Vector3.Max(origin, end);
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in s_Step)
            {
                PhysShape s = c.m_Shape;
                if (c.isTrigger || s.min.x > hi.x || s.max.x < lo.x || s.min.y > hi.y || s.max.y < lo.y || s.min.z > hi.z || s.max.z < lo.z) continue;
                if (ReferenceEquals(c.gameObject, wheel.gameObject) || (body != null && ReferenceEquals(c.m_Body, body))) continue;
                Hit(c, ref s, origin, d, ref best, ref found, ref hitInfo);
            }
            return found;
        }

        static void Hit(Collider c, ref PhysShape s, Vector3 origin, Vector3 d, ref float best, ref bool found, ref RaycastHit hitInfo)
        {
            float t; Vector3 n;
            if (!s.Raycast(origin, d, best, out t, out n)) return;
            best = t; found = true;
            hitInfo.m_Point = origin + d * t; hitInfo.m_Normal = n; hitInfo.m_Distance = t; hitInfo.m_Collider = c;
        }

        // ---- the step ----

        sealed class Manifold
        {
            public Collider a, b;        // a has a body that moves (or, for triggers, any body)
            public Rigidbody ba, bb;     // dynamic bodies, or null
            public PhysContact[] points;
            public float[] jn;           // accumulated normal impulses
            public Vector3[] jt;         // accumulated friction impulses
            public Vector3 va, vb;       // linear velocities before the solve
        }

        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y) { return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2); }
            public int GetHashCode((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2); }
        }

        // Pairs touching at the last step: true for a collision, false for a trigger overlap.
        static Dictionary<(Collider, Collider), bool> s_Pairs = new Dictionary<(Collider, Collider), bool>(new PairComparer());

        static (Collider, Collider) Key(Collider x, Collider y)
        {
            return x.GetInstanceID() < y.GetInstanceID() ? (x, y) : (y, x);
        }

        // The colliders with a shape in the running step.
        static readonly List<Collider> s_Step = new List<Collider>();

        static bool Dynamic(Rigidbody b) { return b != null && !b.isKinematic; }

        internal static void Simulate(float dt)
        {
            if (!(dt > 0f)) return;
            Refresh(true);

            // Colliders of the step with their bodies and shapes.
            List<Collider> live = new List<Collider>();
            Dictionary<Rigidbody, List<Collider>> ofBody = new Dictionary<Rigidbody, List<Collider>>(ReferenceEqualityComparer.Instance);
            Dictionary<Rigidbody, int> wheels = new Dictionary<Rigidbody, int>(ReferenceEqualityComparer.Instance);
            foreach (Collider c in s_Colliders)
            {
                c.m_Body = null;
                if (!Live(c)) continue;
                c.m_Body = c.FindBody();
                live.Add(c);
                if (c.m_Body == null) continue;
                List<Collider> l;
                if (!ofBody.TryGetValue(c.m_Body, out l)) ofBody[c.m_Body] = l = new List<Collider>();
                l.Add(c);
                if (c is WheelCollider) { int n; wheels.TryGetValue(c.m_Body, out n); wheels[c.m_Body] = n + 1; }
            }
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Rigidbody b in s_Bodies)
            {
                if (b == null || !b.gameObject.activeInHierarchy) continue;
                List<Collider> l;
                b.UpdateAuto(ofBody.TryGetValue(b, out l) ? (IList<Collider>)l : Array.Empty<Collider>());
                bodies.Add(b);
            }

            // Shapes at the start of the step, seen by the wheels.
            s_Step.Clear();
            foreach (Collider c in live)
                if (c.GetShape(out c.m_Shape)) s_Step.Add(c);

            // Wheels push their bodies.
            foreach (Collider c in live)
            {
                WheelCollider w = c as WheelCollider;
                if (w == null) continue;
                int n = 0;
                if (w.m_Body != null) wheels.TryGetValue(w.m_Body, out n);
                w.StepWheel(dt, w.m_Body, n);
            }

            foreach (Rigidbody b in bodies)
                if (!b.isKinematic) b.Integrate(dt);
                else b.ClearForces();

            // Shapes of the moved bodies after the move; solid colliders on a wheel's object are the wheel's business.
            foreach (Collider c in s_Step)
                if (Dynamic(c.m_Body)) c.GetShape(out c.m_Shape);
            List<Collider> shaped = s_Step;
            HashSet<GameObject> wheelObjects = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
            foreach (Collider c in live) if (c is WheelCollider) wheelObjects.Add(c.gameObject);

            // Pairs: each collider of a body against every collider not of the same body.
            List<Manifold> manifolds = new List<Manifold>();
            List<(Collider, Collider)> triggers = new List<(Collider, Collider)>();
            HashSet<(Collider, Collider)> seen = new HashSet<(Collider, Collider)>(new PairComparer());
            List<PhysContact> scratch = new List<PhysContact>();
            foreach (Collider a in shaped)
            {
                if (a.m_Body == null) continue;
                foreach (Collider b in shaped)
                {
                    if (ReferenceEquals(a, b) || ReferenceEquals(a.m_Body, b.m_Body) || !a.m_Shape.Overlaps(ref b.m_Shape)) continue;
                    (Collider, Collider) key = Key(a, b);
                    if (b.m_Body != null && !seen.Add(key)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger)
                    {
                        if (!Dynamic(a.m_Body) && !Dynamic(b.m_Body)) continue;
                        if (wheelObjects.Contains(a.gameObject) || wheelObjects.Contains(b.gameObject)) continue;
                    }
                    scratch.Clear();
                    if (!PhysShape.Collide(ref a.m_Shape, ref b.m_Shape, scratch)) continue;
                    if (trigger) { triggers.Add((a, b)); continue; }
                    Manifold m = new Manifold
                    {
                        a = a, b = b,
                        ba = Dynamic(a.m_Body) ? a.m_Body : null, bb = Dynamic(b.m_Body) ? b.m_Body : null,
                        points = scratch.ToArray(),
                        va = a.m_Body != null ? a.m_Body.velocity : Vector3.zero,
                        vb = b.m_Body != null ? b.m_Body.velocity : Vector3.zero
                    };
                    m.jn = new float[m.points.Length];
                    m.jt = new Vector3[m.points.Length];
                    manifolds.Add(m);
                }
            }

            Solve(manifolds);
            Raise(manifolds, triggers);
        }

        // ---- contact solve: impulses at the points (no bounce, friction), then push out what still overlaps ----

        static void Solve(List<Manifold> manifolds)
        {
            for (int it = 0; it < Iterations; it++)
                foreach (Manifold m in manifolds)
                    for (int i = 0; i < m.points.Length; i++)
                    {
                        Vector3 p = m.points[i].point, n = m.points[i].normal;
                        Vector3 comA = m.ba != null ? m.ba.worldCenterOfMass : p, comB = m.bb != null ? m.bb.worldCenterOfMass : p;
                        Vector3 ra = p - comA, rb = p - comB;
                        Vector3 v = PointVel(m.ba, ra) - PointVel(m.bb, rb);
                        float k = Mass(m.ba, ra, n) + Mass(m.bb, rb, n);
                        if (k < 1e-12f) continue;
                        float vn = Vector3.Dot(v, n);
                        float jn = Math.Max(0f, m.jn[i] - vn / k);
                        float dj = jn - m.jn[i];
                        m.jn[i] = jn;
                        Apply(m.ba, ra, n * dj);
                        Apply(m.bb, rb, n * -dj);

                        v = PointVel(m.ba, ra) - PointVel(m.bb, rb);
                        Vector3 vt = v - n * Vector3.Dot(v, n);
                        float st = vt.magnitude;
                        if (st < 1e-7f) continue;
                        Vector3 tdir = vt / st;
                        float kt = Mass(m.ba, ra, tdir) + Mass(m.bb, rb, tdir);
                        Vector3 jt = m.jt[i] - vt / kt;
                        float cap = Friction * m.jn[i], jtm = jt.magnitude;
                        if (jtm > cap) jt *= cap / jtm;
                        Vector3 djt = jt - m.jt[i];
                        m.jt[i] = jt;
                        Apply(m.ba, ra, djt);
                        Apply(m.bb, rb, -djt);
                    }

            // Push apart along each pair's normal by its deepest point (less a small slop), shared by inverse mass;
            // several pairs pushing a body the same way do not add up.
            Dictionary<Rigidbody, Vector3> moved = new Dictionary<Rigidbody, Vector3>(ReferenceEqualityComparer.Instance);
            foreach (Manifold m in manifolds)
            {
                float depth = 0f;
                foreach (PhysContact c in m.points) depth = Math.Max(depth, c.depth);
                depth -= Slop;
                if (depth <= 0f) continue;
                Vector3 n = m.points[0].normal;
                float wa = m.ba != null ? m.ba.InvMass : 0f, wb = m.bb != null ? m.bb.InvMass : 0f;
                if (wa + wb <= 0f) continue;
                Push(moved, m.ba, n, depth * wa / (wa + wb));
                Push(moved, m.bb, -n, depth * wb / (wa + wb));
            }
            foreach (KeyValuePair<Rigidbody, Vector3> e in moved) e.Key.transform.position += e.Value;
            foreach (Manifold m in manifolds)
            {
                if (m.ba != null) m.ba.ApplyConstraints();
                if (m.bb != null) m.bb.ApplyConstraints();
            }
        }

        static void Push(Dictionary<Rigidbody, Vector3> moved, Rigidbody b, Vector3 n, float amount)
        {
            if (b == null) return;
            Vector3 done;
            moved.TryGetValue(b, out done);
            float more = amount - Vector3.Dot(done, n);
            if (more > 0f) moved[b] = done + n * more;
        }

        static Vector3 PointVel(Rigidbody b, Vector3 r) { return b == null ? Vector3.zero : b.velocity + Vector3.Cross(b.angularVelocity, r); }

        static float Mass(Rigidbody b, Vector3 r, Vector3 n)
        {
            if (b == null) return 0f;
            return b.InvMass + Vector3.Dot(n, Vector3.Cross(b.InvInertia(Vector3.Cross(r, n)), r));
        }

        static void Apply(Rigidbody b, Vector3 r, Vector3 j)
        {
            if (b == null) return;
            b.velocity += j * b.InvMass;
            b.angularVelocity += b.InvInertia(Vector3.Cross(r, j));
        }

        // ---- messages ----

        static void Raise(List<Manifold> manifolds, List<(Collider, Collider)> triggers)
        {
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>(new PairComparer());
            List<Action> send = new List<Action>();
            foreach (Manifold m in manifolds)
            {
                (Collider, Collider) key = Key(m.a, m.b);
                string msg = s_Pairs.ContainsKey(key) ? "OnCollisionStay" : "OnCollisionEnter";
                now[key] = true;
                Collision ca = MakeCollision(m, false), cb = MakeCollision(m, true);
                Collider a = m.a, b = m.b;
                send.Add(() => { SendCollision(a, msg, ca); SendCollision(b, msg, cb); });
            }
            foreach ((Collider, Collider) t in triggers)
            {
                (Collider, Collider) key = Key(t.Item1, t.Item2);
                string msg = s_Pairs.ContainsKey(key) ? "OnTriggerStay" : "OnTriggerEnter";
                now[key] = false;
                Collider a = t.Item1, b = t.Item2;
                send.Add(() => { SendTrigger(a, msg, b); SendTrigger(b, msg, a); });
            }
            foreach (KeyValuePair<(Collider, Collider), bool> e in s_Pairs)
            {
                if (now.ContainsKey(e.Key)) continue;
                Collider a = e.Key.Item1, b = e.Key.Item2;
                if (!Live(a) || !Live(b)) continue;   // a collider that went away sends no exit
                if (e.Value)
                {
                    Collision ca = new Collision { m_Contacts = new ContactPoint[0] }, cb = new Collision { m_Contacts = new ContactPoint[0] };
                    send.Add(() => { SendCollision(a, "OnCollisionExit", ca); SendCollision(b, "OnCollisionExit", cb); });
                }
                else send.Add(() => { SendTrigger(a, "OnTriggerExit", b); SendTrigger(b, "OnTriggerExit", a); });
            }
            s_Pairs = now;
            foreach (Action a in send) a();
        }

        static Collision MakeCollision(Manifold m, bool forB)
        {
            ContactPoint[] pts = new ContactPoint[m.points.Length];
            for (int i = 0; i < pts.Length; i++)
                pts[i] = new ContactPoint
                {
                    m_Point = m.points[i].point,
                    m_Normal = forB ? -m.points[i].normal : m.points[i].normal,
                    m_This = forB ? m.b : m.a,
                    m_Other = forB ? m.a : m.b
                };
            return new Collision { m_Contacts = pts, m_RelativeVelocity = forB ? m.va - m.vb : m.vb - m.va };
        }

        static void SendCollision(Collider c, string msg, Collision info)
        {
            if (c == null) return;
            GameObject go = c.m_Body != null ? c.m_Body.gameObject : c.gameObject;
            go.SendMessageInternal(msg, info);
        }

        static void SendTrigger(Collider c, string msg, Collider other)
        {
            if (c == null || other == null) return;
            GameObject go = c.gameObject;
            go.SendMessageInternal(msg, other);
            if (c.m_Body != null && !ReferenceEquals(c.m_Body.gameObject, go)) c.m_Body.gameObject.SendMessageInternal(msg, other);
        }
    }
}
