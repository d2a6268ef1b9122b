// Stand-in for the Unity engine (not the engine, nor a physics engine): plain 2D bodies, circle and
// box colliders, contacts, triggers and overlap and ray queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public enum CollisionDetectionMode2D { Discrete, Continuous }

    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

    public class PhysicsMaterial2D : Object { }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public float gravityScale = 1;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints = RigidbodyConstraints2D.None;
        public CollisionDetectionMode2D collisionDetectionMode;
        public RigidbodyInterpolation2D interpolation;

        internal Vector2 force;
        internal float torque;
        internal float slowTime;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; e.z = value; transform.eulerAngles = e; }
        }

        public void AddForce(Vector2 f) { force += f; }
        public void AddTorque(float t) { torque += t; }

        /// <summary>
        /// Asleep once it has been nearly still for half a second.
        /// </summary>
        public bool IsSleeping() { return slowTime >= 0.5f; }

        internal bool Moves { get { return bodyType == RigidbodyType2D.Dynamic && constraints != RigidbodyConstraints2D.FreezeAll; } }

        /// <summary>
        /// Adds no gravity, so gravityScale has no effect, and of the constraints only FreezeAll is
        /// obeyed. Unity pulls dynamic bodies by Physics2D.gravity times gravityScale and honours
        /// each frozen axis and a frozen rotation.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (constraints == RigidbodyConstraints2D.FreezeAll)
            {
                velocity = Vector2.zero;
                angularVelocity = 0;
            }
            else
            {
                // Box2D's order: forces, then damping, then the move.
                velocity += force / mass * dt;
                velocity *= 1f / (1f + dt * drag);
                angularVelocity += torque / Inertia() * Mathf.Rad2Deg * dt;
                angularVelocity *= 1f / (1f + dt * angularDrag);
                position += velocity * dt;
                if (angularVelocity != 0)
                {
                    rotation += angularVelocity * dt;
                }
            }
            force = Vector2.zero;
            torque = 0;
            slowTime = velocity.magnitude < 0.01f ? slowTime + dt : 0;
        }

        private float Inertia()
        {
            Collider2D c = GetComponent<Collider2D>();
            Vector3 s = transform.lossyScale;
            if (c is BoxCollider2D)
            {
                Vector2 size = ((BoxCollider2D)c).size;
                float w = size.x * s.x, h = size.y * s.y;
                return mass * (w * w + h * h) / 12f;
            }
            float r = c is CircleCollider2D ? ((CircleCollider2D)c).radius * s.x : 0.5f;
            return 0.5f * mass * r * r;
        }
    }

    internal struct Shape
    {
        public bool circle;
        public Vector2 center;
        public float radius;
        public Vector2 half;
        public float angle;

        public Vector2 ToLocal(Vector2 p) { return Rotate(p - center, -angle); }
        public Vector2 ToWorld(Vector2 d) { return Rotate(d, angle); }

        public static Vector2 Rotate(Vector2 v, float radians)
        {
            float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
            return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal virtual Shape GetShape() { return new Shape(); }

        internal bool OverlapPoint(Vector2 p)
        {
            Shape s = GetShape();
            Vector2 l = s.ToLocal(p);
            return s.circle ? l.magnitude <= s.radius : Math.Abs(l.x) <= s.half.x && Math.Abs(l.y) <= s.half.y;
        }

        /// <summary>
        /// Tests the shapes' geometry as it is now, within ContactSkin, whereas Unity answers from
        /// the contacts found by the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D other) { return Physics2D.Depth(GetShape(), other.GetShape(), out _) > -Physics2D.ContactSkin; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Shape GetShape()
        {
            Vector3 s = transform.lossyScale;
            Shape shape = new Shape();
            shape.circle = true;
            shape.center = transform.TransformPoint(offset);
            shape.radius = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return shape;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Shape GetShape()
        {
            Vector3 s = transform.lossyScale;
            Shape shape = new Shape();
            shape.center = transform.TransformPoint(offset);
            shape.half = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            shape.angle = transform.eulerAngles.z * Mathf.Deg2Rad;
            return shape;
        }
    }

    /// <summary>
    /// Holds only the other collider, while Unity's Collision2D also gives the contact points, the
    /// relative velocity and more.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    /// <summary>
    /// Has no point or normal and no conversion to bool, which Unity's RaycastHit2D provides.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public float fraction;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// How far an unbounded ray is cast.
        /// </summary>
        public const float MaxRayDistance = 100;

        internal const float ContactSkin = 0.02f;

        private static readonly bool[,] ignored = new bool[32, 32];
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        internal static void Reset()
        {
            Array.Clear(ignored, 0, ignored.Length);
            contacts.Clear();
            triggers.Clear();
        }

        internal static List<Collider2D> ActiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in Engine.Scene)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Collider2D && !c.destroyed && ((Collider2D)c).enabledValue)
                    {
                        list.Add((Collider2D)c);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// How deep a overlaps b (negative: how far apart), and the normal that pushes a out of b.
        /// </summary>
        internal static float Depth(Shape a, Shape b, out Vector2 normal)
        {
            if (a.circle && b.circle)
            {
                Vector2 d = a.center - b.center;
                float dist = d.magnitude;
                normal = dist > 1e-6f ? d / dist : new Vector2(0, 1);
                return a.radius + b.radius - dist;
            }
            if (a.circle)
            {
                Vector2 l = b.ToLocal(a.center);
                Vector2 n;
                float depth;
                if (Math.Abs(l.x) <= b.half.x && Math.Abs(l.y) <= b.half.y)
                {
                    float dx = b.half.x - Math.Abs(l.x), dy = b.half.y - Math.Abs(l.y);
                    n = dx < dy ? new Vector2(Math.Sign(l.x) >= 0 ? 1 : -1, 0) : new Vector2(0, Math.Sign(l.y) >= 0 ? 1 : -1);
                    depth = a.radius + Math.Min(dx, dy);
                }
                else
                {
                    Vector2 closest = new Vector2(Mathf.Clamp(l.x, -b.half.x, b.half.x), Mathf.Clamp(l.y, -b.half.y, b.half.y));
                    Vector2 diff = l - closest;
                    float dist = diff.magnitude;
                    n = diff / dist;
                    depth = a.radius - dist;
                }
                normal = b.ToWorld(n);
                return depth;
            }
            if (b.circle)
            {
                float depth = Depth(b, a, out normal);
                normal = -normal;
                return depth;
            }
            float best = float.MaxValue;
            normal = new Vector2(0, 1);
            Vector2 between = a.center - b.center;
            foreach (Vector2 axis in new[] { a.ToWorld(new Vector2(1, 0)), a.ToWorld(new Vector2(0, 1)), b.ToWorld(new Vector2(1, 0)), b.ToWorld(new Vector2(0, 1)) })
            {
                float s = Vector2.Dot(between, axis);
                float overlap = Extent(a, axis) + Extent(b, axis) - Math.Abs(s);
                if (overlap < best)
                {
                    best = overlap;
                    normal = s >= 0 ? axis : -axis;
                }
            }
            return best;
        }

        private static float Extent(Shape box, Vector2 axis)
        {
            return Math.Abs(Vector2.Dot(box.ToWorld(new Vector2(box.half.x, 0)), axis)) + Math.Abs(Vector2.Dot(box.ToWorld(new Vector2(0, box.half.y)), axis));
        }

        private static bool IsDynamic(Rigidbody2D rb) { return rb != null && rb.bodyType == RigidbodyType2D.Dynamic; }

        private static bool Collides(Collider2D a, Collider2D b)
        {
            return !ignored[a.gameObject.layer, b.gameObject.layer];
        }

        /// <summary>
        /// Moves the bodies, pushes dynamic ones out of what they hit, then sends the contact and
        /// trigger callbacks.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider2D> colliders = ActiveColliders();
            Rigidbody2D[] bodies = colliders.ConvertAll(c => c.attachedRigidbody).ToArray();
            foreach (GameObject go in Engine.Scene)
            {
                Rigidbody2D rb = go.activeInHierarchy ? go.GetComponent<Rigidbody2D>() : null;
                if (rb != null)
                {
                    rb.Integrate(dt);
                }
            }

            HashSet<(Collider2D, Collider2D)> newContacts = new HashSet<(Collider2D, Collider2D)>();
            HashSet<(Collider2D, Collider2D)> newTriggers = new HashSet<(Collider2D, Collider2D)>();
            for (int pass = 0; pass < 3; pass++)
            {
                for (int i = 0; i < colliders.Count; i++)
                {
                    for (int j = i + 1; j < colliders.Count; j++)
                    {
                        Collider2D a = colliders[i], b = colliders[j];
                        Rigidbody2D ra = bodies[i], rb = bodies[j];
                        if (ra == rb && ra != null || !Collides(a, b))
                        {
                            continue;
                        }
                        bool trigger = a.isTrigger || b.isTrigger;
                        if (trigger && pass > 0 || !trigger && !IsDynamic(ra) && !IsDynamic(rb))
                        {
                            continue;
                        }
                        if (trigger && ra == null && rb == null)
                        {
                            continue;
                        }
                        Vector2 n;
                        float depth = Depth(a.GetShape(), b.GetShape(), out n);
                        if (trigger)
                        {
                            if (depth > 0)
                            {
                                newTriggers.Add((a, b));
                            }
                            continue;
                        }
                        if (depth > 0)
                        {
                            Resolve(ra, rb, n, depth);
                        }
                        if (pass == 2 && depth > -ContactSkin)
                        {
                            newContacts.Add((a, b));
                        }
                    }
                }
            }

            // Only enter and exit messages are sent, while Unity also sends OnCollisionStay2D and
            // OnTriggerStay2D while a pair keeps touching.
            Report(contacts, newContacts, "OnCollisionEnter2D", "OnCollisionExit2D", true);
            Report(triggers, newTriggers, "OnTriggerEnter2D", "OnTriggerExit2D", false);
            contacts = newContacts;
            triggers = newTriggers;
        }

        /// <summary>
        /// Only pushes bodies apart and removes the closing velocity along the normal, so nothing
        /// bounces or rubs and PhysicsMaterial2D has no effect, unlike Unity's solver.
        /// </summary>
        private static void Resolve(Rigidbody2D ra, Rigidbody2D rb, Vector2 n, float depth)
        {
            bool ma = ra != null && ra.Moves, mb = rb != null && rb.Moves;
            float share = ma && mb ? 0.5f : 1f;
            if (ma)
            {
                ra.position += n * depth * share;
                float vn = Vector2.Dot(ra.velocity, n);
                if (vn < 0)
                {
                    ra.velocity -= n * vn;
                }
            }
            if (mb)
            {
                rb.position -= n * depth * share;
                float vn = Vector2.Dot(rb.velocity, -n);
                if (vn < 0)
                {
                    rb.velocity += n * vn;
                }
            }
        }

        private static void Report(HashSet<(Collider2D, Collider2D)> before, HashSet<(Collider2D, Collider2D)> now, string enter, string exit, bool collision)
        {
            foreach ((Collider2D, Collider2D) pair in now)
            {
                if (!before.Contains(pair))
                {
                    Notify(pair.Item1, pair.Item2, enter, collision);
                }
            }
            foreach ((Collider2D, Collider2D) pair in before)
            {
                if (!now.Contains(pair))
                {
                    Notify(pair.Item1, pair.Item2, exit, collision);
                }
            }
        }

        private static void Notify(Collider2D a, Collider2D b, string message, bool collision)
        {
            if (!a.destroyed && !b.destroyed)
            {
                NotifyOne(a, b, message, collision);
                NotifyOne(b, a, message, collision);
            }
        }

        private static void NotifyOne(Collider2D own, Collider2D other, string message, bool collision)
        {
            object argument = other;
            if (collision)
            {
                Collision2D c = new Collision2D();
                c.collider = other;
                argument = c;
            }
            Engine.Send(own.gameObject, message, argument);
            Rigidbody2D body = own.attachedRigidbody;
            if (body != null && body.gameObject != own.gameObject)
            {
                Engine.Send(body.gameObject, message, argument);
            }
        }

        private static RaycastHit2D[] Overlap(Shape shape, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Depth(shape, c.GetShape(), out _) > 0)
                {
                    RaycastHit2D hit = new RaycastHit2D();
                    hit.collider = c;
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        /// <summary>
        /// The scripts cast with distance 0, which is an overlap test at the origin.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Shape s = new Shape();
            s.circle = true;
            s.center = origin;
            s.radius = radius;
            return Overlap(s, layerMask);
        }

        /// <summary>
        /// As in CircleCastAll, only the box at origin is tested, with direction and distance
        /// ignored, unlike Unity, which sweeps the box.
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Shape s = new Shape();
            s.center = origin;
            s.half = size / 2;
            s.angle = angle * Mathf.Deg2Rad;
            return Overlap(s, layerMask);
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // A ray with no distance stops at MaxRayDistance, whereas Unity casts it without
            // limit.
            float length = float.IsInfinity(distance) ? MaxRayDistance : distance;
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in ActiveColliders())
            {
                float t;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && RayHit(c.GetShape(), origin, dir, out t) && t <= length)
                {
                    RaycastHit2D hit = new RaycastHit2D();
                    hit.collider = c;
                    hit.distance = t;
                    // The distance in units of the direction's length, as the engine documents it.
                    hit.fraction = t / direction.magnitude;
                    hits.Add(hit);
                }
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        private static bool RayHit(Shape s, Vector2 origin, Vector2 dir, out float t)
        {
            Vector2 o = s.ToLocal(origin);
            Vector2 d = Shape.Rotate(dir, -s.angle);
            t = 0;
            if (s.circle)
            {
                float b = Vector2.Dot(o, d), c = Vector2.Dot(o, o) - s.radius * s.radius;
                if (c <= 0)
                {
                    return true;
                }
                float disc = b * b - c;
                if (disc < 0 || b > 0)
                {
                    return false;
                }
                t = -b - (float)Math.Sqrt(disc);
                return true;
            }
            float tMin = 0, tMax = float.MaxValue;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y, h = axis == 0 ? s.half.x : s.half.y;
                if (Math.Abs(da) < 1e-9f)
                {
                    if (Math.Abs(oa) > h)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h - oa) / da, t2 = (h - oa) / da;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            t = tMin;
            return tMin <= tMax;
        }
    }
}
