// Stand-in for the Unity engine (not Unity): a small 2D physics. Bodies get gravity, forces and
// velocity each fixed step; colliders are axis-aligned boxes (rotation ignored); overlapping solid
// pairs push the dynamic side out along the axis of least penetration; collision and trigger messages
// (Enter/Stay/Exit) go to both sides; raycasts test boxes (a zero direction tests a point).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = FreezePositionX | FreezePositionY,
        FreezeAll = FreezePosition | FreezeRotation,
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1f;
        public float mass = 1f;
        public Vector2 velocity;
        public float angularVelocity;
        public RigidbodyConstraints2D constraints;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        // ForceMode2D.Force: summed up and applied at the next fixed step as force / mass * dt.
        public void AddForce(Vector2 force) { Physics2D.AddForce(this, force); }

        internal bool IsDynamic { get { return bodyType == RigidbodyType2D.Dynamic; } }
        internal bool Frozen(bool axisY)
        {
            return (constraints & (axisY ? RigidbodyConstraints2D.FreezePositionY : RigidbodyConstraints2D.FreezePositionX)) != 0;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // World size of the shape's box for the given world scale.
        internal virtual Vector2 WorldSize(Vector3 scale) { return Vector2.zero; }

        // The Rigidbody2D on this object or the nearest parent that has one; null for a static collider.
        internal Rigidbody2D Body()
        {
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.m_parent)
            {
                foreach (Component c in t.gameObject.m_components)
                {
                    if (c is Rigidbody2D rb && !rb.m_bDestroyed)
                    {
                        return rb;
                    }
                }
            }
            return null;
        }

        internal void Box(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            Vector2 size = WorldSize(s);
            Vector2 half = new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f;
            Vector2 center = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            min = center - half;
            max = center + half;
        }

        internal bool Takes { get { return !m_bDestroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 WorldSize(Vector3 s) { return new Vector2(size.x * s.x, size.y * s.y); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// A circle is tested as the square around it. Rays and bodies near the square's corners
        /// register hits here, where in Unity they would pass the circle by.
        /// </summary>
        internal override Vector2 WorldSize(Vector3 s)
        {
            float d = 2 * radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Vector2(d, d);
        }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);
        internal override Vector2 WorldSize(Vector3 s) { return new Vector2(size.x * s.x, size.y * s.y); }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    // What one side of a contact receives: the other side's collider, its body and the contact points
    // (the normal points from the other collider toward the receiver; none on Exit).
    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        internal Rigidbody2D m_body;
        public GameObject gameObject { get { return !ReferenceEquals(m_body, null) ? m_body.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        internal Rigidbody2D m_body;
        // The hit body's transform if the collider has one, else the collider's own.
        public Transform transform
        {
            get { return m_body != null ? m_body.transform : collider != null ? collider.transform : null; }
        }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        // Solid boxes closer than this count as touching, so a resting body stays in contact.
        const float Skin = 0.02f;

        enum Phase { Enter, Stay, Exit }

        // A touching pair as last seen; normal points from b toward a.
        sealed class Contact
        {
            public Collider2D a, b;
            public Rigidbody2D ba, bb;
            public bool trigger;
            public Vector2 point, normal;
        }

        sealed class Entry
        {
            public Collider2D c;
            public Rigidbody2D body;
            public Vector2 min, max, pmin, pmax;   // box now, and before this step's integration
        }

        // Unordered pairs of colliders compared by reference (destroyed objects must stay distinct).
        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y)
            {
                return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)
                    || ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1);
            }

            public int GetHashCode((Collider2D, Collider2D) p)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item1)
                    ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item2);
            }
        }

        static readonly bool[] s_ignoreLayers = new bool[32 * 32];
        static readonly HashSet<(Collider2D, Collider2D)> s_ignorePairs = new HashSet<(Collider2D, Collider2D)>(new PairComparer());
        static Dictionary<(Collider2D, Collider2D), Contact> s_pairs = new Dictionary<(Collider2D, Collider2D), Contact>(new PairComparer());
        static readonly Dictionary<Rigidbody2D, Vector2> s_forces = new Dictionary<Rigidbody2D, Vector2>(ReferenceEqualityComparer.Instance);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_ignoreLayers[layer1 * 32 + layer2] = ignore;
            s_ignoreLayers[layer2 * 32 + layer1] = ignore;
        }

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore)
            {
                s_ignorePairs.Add((a, b));
            }
            else
            {
                s_ignorePairs.Remove((a, b));
            }
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        // Every collider on the ray (nearest first); with a zero direction, every collider holding the point.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            bool pointTest = direction.x * direction.x + direction.y * direction.y < 1e-12f;
            Vector2 d = direction.normalized;
            List<(float, RaycastHit2D)> found = new List<(float, RaycastHit2D)>();
            foreach (Component comp in Engine.LiveComponents())
            {
                if (!(comp is Collider2D c) || !c.Takes || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                c.Box(out Vector2 min, out Vector2 max);
                float t;
                if (pointTest)
                {
                    if (origin.x < min.x || origin.x > max.x || origin.y < min.y || origin.y > max.y)
                    {
                        continue;
                    }
                    t = 0;
                }
                else if (!RayBox(origin, d, min, max, out t) || t > distance)
                {
                    continue;
                }
                found.Add((t, new RaycastHit2D { collider = c, point = origin + d * t, m_body = c.Body() }));
            }
            return found.OrderBy(h => h.Item1).Select(h => h.Item2).ToArray();
        }

        // Slab test: the entry distance (0 when starting inside) along a unit direction.
        static bool RayBox(Vector2 o, Vector2 d, Vector2 min, Vector2 max, out float t)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(da) < 1e-8f)
                {
                    if (oa < lo || oa > hi)
                    {
                        t = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            t = Math.Max(enter, 0);
            return enter <= exit && exit >= 0;
        }

        internal static void AddForce(Rigidbody2D body, Vector2 force)
        {
            s_forces.TryGetValue(body, out Vector2 sum);
            s_forces[body] = sum + force;
        }

        // One fixed step: integrate the bodies, find and resolve the touching pairs, then send messages.
        internal static void Simulate(float dt)
        {
            Dictionary<Rigidbody2D, Vector2> moved = new Dictionary<Rigidbody2D, Vector2>(ReferenceEqualityComparer.Instance);
            foreach (Component comp in Engine.LiveComponents())
            {
                if (comp is Rigidbody2D rb && rb.gameObject.activeInHierarchy && rb.bodyType != RigidbodyType2D.Static)
                {
                    moved[rb] = Integrate(rb, dt);
                }
            }
            s_forces.Clear();

            List<Entry> entries = new List<Entry>();
            foreach (Component comp in Engine.LiveComponents())
            {
                if (comp is Collider2D c && c.Takes)
                {
                    Entry e = new Entry { c = c, body = c.Body() };
                    c.Box(out e.min, out e.max);
                    Vector2 step = e.body != null && moved.TryGetValue(e.body, out Vector2 m) ? m : Vector2.zero;
                    e.pmin = e.min - step;
                    e.pmax = e.max - step;
                    entries.Add(e);
                }
            }

            Dictionary<(Collider2D, Collider2D), Contact> now = new Dictionary<(Collider2D, Collider2D), Contact>(new PairComparer());
            for (int i = 0; i < entries.Count; i++)
            {
                for (int j = i + 1; j < entries.Count; j++)
                {
                    Contact contact = Touch(entries[i], entries[j], entries);
                    if (contact != null)
                    {
                        now[(contact.a, contact.b)] = contact;
                    }
                }
            }

            List<(Contact, Phase)> events = new List<(Contact, Phase)>();
            foreach (KeyValuePair<(Collider2D, Collider2D), Contact> p in s_pairs)
            {
                if (!now.TryGetValue(p.Key, out Contact c) || c.trigger != p.Value.trigger)
                {
                    events.Add((p.Value, Phase.Exit));
                }
            }
            foreach (KeyValuePair<(Collider2D, Collider2D), Contact> p in now)
            {
                bool stay = s_pairs.TryGetValue(p.Key, out Contact old) && old.trigger == p.Value.trigger;
                events.Add((p.Value, stay ? Phase.Stay : Phase.Enter));
            }
            s_pairs = now;

            foreach ((Contact c, Phase phase) in events)
            {
                // A callback may have dropped the pair since (an object deactivated or destroyed).
                if (phase == Phase.Exit || s_pairs.TryGetValue((c.a, c.b), out Contact cur) && ReferenceEquals(cur, c))
                {
                    Send(c, phase);
                }
            }
        }

        // Gravity and forces into velocity, then velocity into position; returns the displacement.
        static Vector2 Integrate(Rigidbody2D rb, float dt)
        {
            Vector2 v = rb.velocity;
            if (rb.IsDynamic)
            {
                s_forces.TryGetValue(rb, out Vector2 force);
                v += (gravity * rb.gravityScale + force / Math.Max(rb.mass, 1e-4f)) * dt;
            }
            if (rb.Frozen(false))
            {
                v.x = 0;
            }
            if (rb.Frozen(true))
            {
                v.y = 0;
            }
            rb.velocity = v;
            // Contacts never change angularVelocity in this stub, so a body turns only at the
            // speed it is given. In Unity, off-center contacts also spin a body unless its
            // rotation is frozen.
            if ((rb.constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
            {
                rb.angularVelocity = 0;
            }
            else if (rb.angularVelocity != 0)
            {
                rb.transform.Rotate(new Vector3(0, 0, rb.angularVelocity * dt), Space.World);
            }
            Vector2 step = v * dt;
            Move(rb, step);
            return step;
        }

        static void Move(Rigidbody2D rb, Vector2 delta)
        {
            if (delta.x != 0 || delta.y != 0)
            {
                Vector3 p = rb.transform.position;
                rb.transform.position = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
            }
        }

        static float Overlap(float aMin, float aMax, float bMin, float bMax)
        {
            return Math.Min(aMax, bMax) - Math.Max(aMin, bMin);
        }

        // The contact between two colliders if they touch and may interact; a solid one is resolved here.
        static Contact Touch(Entry a, Entry b, List<Entry> entries)
        {
            if (ReferenceEquals(a.body, b.body))
            {
                return null;   // same body, or two static colliders
            }
            bool trigger = a.c.isTrigger || b.c.isTrigger;
            bool aDyn = a.body != null && a.body.IsDynamic;
            bool bDyn = b.body != null && b.body.IsDynamic;
            if (!trigger && !aDyn && !bDyn)
            {
                return null;   // kinematic-kinematic or kinematic-static: no contact
            }
            if (s_ignoreLayers[a.c.gameObject.layer * 32 + b.c.gameObject.layer] || s_ignorePairs.Contains((a.c, b.c)))
            {
                return null;
            }
            float ox = Overlap(a.min.x, a.max.x, b.min.x, b.max.x);
            float oy = Overlap(a.min.y, a.max.y, b.min.y, b.max.y);
            float reach = trigger ? 0 : -Skin;
            if (ox <= reach || oy <= reach)
            {
                return null;
            }
            Contact c = new Contact { a = a.c, b = b.c, ba = a.body, bb = b.body, trigger = trigger };
            if (!trigger)
            {
                // The axis along which they were apart before this step, else the least penetration.
                float px = Overlap(a.pmin.x, a.pmax.x, b.pmin.x, b.pmax.x);
                float py = Overlap(a.pmin.y, a.pmax.y, b.pmin.y, b.pmax.y);
                bool axisY = px > 0 && py <= 0 ? true : py > 0 && px <= 0 ? false : oy < ox;
                float side = axisY ? (a.pmin.y + a.pmax.y) - (b.pmin.y + b.pmax.y) : (a.pmin.x + a.pmax.x) - (b.pmin.x + b.pmax.x);
                float sign = side >= 0 ? 1 : -1;
                Vector2 n = axisY ? new Vector2(0, sign) : new Vector2(sign, 0);
                float depth = axisY ? oy : ox;
                bool aMoves = aDyn && !a.body.Frozen(axisY);
                bool bMoves = bDyn && !b.body.Frozen(axisY);
                // The depth is split evenly between the moving sides whatever their masses.
                // Unity's solver weighs the push by mass, so a heavy body there moves less than a
                // light one.
                int movers = (aMoves ? 1 : 0) + (bMoves ? 1 : 0);
                if (depth > 0 && movers > 0)
                {
                    if (aMoves)
                    {
                        Push(a.body, n * (depth / movers), entries);
                    }
                    if (bMoves)
                    {
                        Push(b.body, n * (-depth / movers), entries);
                    }
                }
                if (depth > 0)
                {
                    StopInto(a.body, aDyn, n, axisY);
                    StopInto(b.body, bDyn, -n, axisY);
                }
                c.normal = n;
            }
            // One point, the middle of the overlap box, is reported. Unity can report two contact
            // points, for example for a box resting flat on another.
            c.point = new Vector2((Math.Max(a.min.x, b.min.x) + Math.Min(a.max.x, b.max.x)) / 2,
                (Math.Max(a.min.y, b.min.y) + Math.Min(a.max.y, b.max.y)) / 2);
            return c;
        }

        static void Push(Rigidbody2D body, Vector2 delta, List<Entry> entries)
        {
            Move(body, delta);
            foreach (Entry e in entries)
            {
                if (ReferenceEquals(e.body, body))
                {
                    e.min += delta;
                    e.max += delta;
                }
            }
        }

        // Zeroes a dynamic body's velocity along the normal when it heads into the other collider; the
        // contact's friction (0.4, a collider's default) takes up to 0.4 times that speed off the sliding.
        static void StopInto(Rigidbody2D body, bool dynamic, Vector2 n, bool axisY)
        {
            if (!dynamic)
            {
                return;
            }
            Vector2 v = body.velocity;
            if (v.x * n.x + v.y * n.y < 0)
            {
                if (axisY)
                {
                    v.x = Slow(v.x, Friction * Math.Abs(v.y));
                    v.y = 0;
                }
                else
                {
                    v.y = Slow(v.y, Friction * Math.Abs(v.x));
                    v.x = 0;
                }
                body.velocity = v;
            }
        }

        const float Friction = 0.4f;

        // A speed brought toward zero by at most the given amount.
        static float Slow(float speed, float by) { return Math.Sign(speed) * Math.Max(Math.Abs(speed) - by, 0); }

        static void Send(Contact c, Phase phase)
        {
            SendSide(c.a, c.ba, c.b, c.bb, c, phase, c.normal);
            SendSide(c.b, c.bb, c.a, c.ba, c, phase, Vector2.zero - c.normal);
        }

        // To the receiving collider's object, and to its body's object when that is a parent.
        static void SendSide(Collider2D self, Rigidbody2D selfBody, Collider2D other, Rigidbody2D otherBody, Contact c, Phase phase, Vector2 normal)
        {
            string method = (c.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            object arg = other;
            if (!c.trigger)
            {
                ContactPoint2D[] contacts = phase == Phase.Exit ? new ContactPoint2D[0]
                    : new[] { new ContactPoint2D { point = c.point, normal = normal } };
                arg = new Collision2D { collider = other, m_body = otherBody, contacts = contacts };
            }
            GameObject go = self.gameObject;
            Engine.SendMessage(go, method, arg);
            if (!ReferenceEquals(selfBody, null) && !ReferenceEquals(selfBody.gameObject, go))
            {
                Engine.SendMessage(selfBody.gameObject, method, arg);
            }
        }

        // Forgets the pairs of colliders that leave, and sends Exit to the side that stays.
        static void DropPairs(Func<Collider2D, bool> gone)
        {
            List<Contact> dropped = s_pairs.Values.Where(c => gone(c.a) || gone(c.b)).ToList();
            foreach (Contact c in dropped)
            {
                s_pairs.Remove((c.a, c.b));
            }
            foreach (Contact c in dropped)
            {
                if (!gone(c.a))
                {
                    SendSide(c.a, c.ba, c.b, c.bb, c, Phase.Exit, c.normal);
                }
                if (!gone(c.b))
                {
                    SendSide(c.b, c.bb, c.a, c.ba, c, Phase.Exit, Vector2.zero - c.normal);
                }
            }
        }

        static bool Under(Component c, GameObject root)
        {
            for (Transform t = c.transform; !ReferenceEquals(t, null); t = t.m_parent)
            {
                if (ReferenceEquals(t.gameObject, root))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Reset()
        {
            Array.Clear(s_ignoreLayers, 0, s_ignoreLayers.Length);
            s_ignorePairs.Clear();
            s_pairs.Clear();
            s_forces.Clear();
            gravity = new Vector2(0, -9.81f);
        }

        // A scene is torn down: no exit messages to objects that are going too.
        internal static void ForgetContacts() { s_pairs.Clear(); }

        internal static void ObjectDeactivated(GameObject go) { DropPairs(c => Under(c, go)); }

        internal static void ObjectDestroyed(GameObject go)
        {
            DropPairs(c => ReferenceEquals(c.gameObject, go));
            s_ignorePairs.RemoveWhere(p => ReferenceEquals(p.Item1.gameObject, go) || ReferenceEquals(p.Item2.gameObject, go));
            foreach (Rigidbody2D rb in s_forces.Keys.Where(rb => ReferenceEquals(rb.gameObject, go)).ToList())
            {
                s_forces.Remove(rb);
            }
        }
    }
}
