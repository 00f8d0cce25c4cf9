// Stand-in for Unity's 2D physics: colliders (box, circle, polygon) and Rigidbody2D, with body integration
// (gravity, velocity, MovePosition/MoveRotation, AddForce) and trigger/collision enter/stay/exit callbacks.
// There is no collision response: bodies pass through each other.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Collider2D : Behaviour
    {
        [NonSerialized] internal int physicsId;
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class PolygonCollider2D : Collider2D
    {
        private Vector2[] pointsValue = new Vector2[0];

        public Vector2[] points
        {
            get { return (Vector2[])pointsValue.Clone(); }
            set { pointsValue = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        internal Vector2[] localPoints { get { return pointsValue; } }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float gravityScale = 1f;
        public float mass = 1f;
        [NonSerialized] public Vector2 velocity;
        [NonSerialized] public float angularVelocity;
        [NonSerialized] internal Vector2? targetPosition;
        [NonSerialized] internal float? targetRotation;
        [NonSerialized] internal Vector2 force;

        public Vector2 position
        {
            get { return transform.position; }
            // The write goes straight to the transform, so the new position is visible at once; in
            // Unity, setting Rigidbody2D.position moves the body and the Transform only follows
            // after the next physics step.
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            // The value comes from the transform's Euler angles, which wrap into [0, 360), so a
            // body spun past a full turn reads back a wrapped angle; Unity's Rigidbody2D.rotation
            // is not wrapped this way and can exceed 360 or go negative.
            get { return transform.eulerAngles.z; }
            set
            {
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public void MovePosition(Vector2 position) { targetPosition = position; }
        public void MoveRotation(float angle) { targetRotation = angle; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / (mass > 0f ? mass : 1f);
            else this.force += force;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        internal Rigidbody2D body;
        public GameObject gameObject { get { return body != null ? body.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    internal static class Physics2D
    {
        /// <summary>
        /// Gravity is fixed at this value and only reachable inside the stub, unlike Unity, where
        /// Physics2D.gravity is a public property that scripts can read and set.
        /// </summary>
        internal static readonly Vector2 gravity = new Vector2(0f, -9.81f);

        private sealed class Shape
        {
            internal Collider2D collider;
            internal Rigidbody2D body;
            internal int index;
            internal Vector2[] poly;
            internal Vector2 center;
            internal float radius;
            internal float minX, minY, maxX, maxY;
        }

        private sealed class Pair
        {
            internal Collider2D a, b;
            internal bool trigger, dead;
            internal Vector2[] points;
            internal long Key { get { return Math.Min(a.physicsId, b.physicsId) * (long)int.MaxValue + Math.Max(a.physicsId, b.physicsId); } }
        }

        private static List<Pair> touching = new List<Pair>();
        private static int nextId;

        internal static void Reset() { touching.Clear(); }

        internal static void Simulate(float dt)
        {
            var shapes = new List<Shape>();
            foreach (GameObject go in Loop.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Rigidbody2D rb && !rb.destroyed) Step(rb, dt);
            }
            foreach (GameObject go in Loop.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider2D col && Live(col))
                    {
                        Shape s = MakeShape(col, shapes.Count);
                        if (s.poly == null || s.poly.Length > 0) shapes.Add(s);
                    }
            }

            var found = new List<Pair>();
            var sorted = shapes.OrderBy(s => s.minX).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                Shape s = sorted[i];
                for (int j = i + 1; j < sorted.Count && sorted[j].minX <= s.maxX; j++)
                {
                    Shape t = sorted[j];
                    if (t.minY > s.maxY || t.maxY < s.minY) continue;
                    // Only pairs with no body on either side, or two colliders on the same body,
                    // are skipped here. A non-trigger pair of two kinematic bodies, or of a
                    // kinematic body and a body-less collider, still gets OnCollision messages in
                    // this stub. Unity sends no collision callbacks for those pairs unless full
                    // kinematic contacts are turned on.
                    if ((s.body == null && t.body == null) || (s.body != null && s.body == t.body)) continue;
                    Vector2[] points = Overlap(s, t);
                    if (points == null) continue;
                    bool first = s.index < t.index;
                    found.Add(new Pair { a = first ? s.collider : t.collider, b = first ? t.collider : s.collider, trigger = s.collider.isTrigger || t.collider.isTrigger, points = points });
                }
            }
            found = found.OrderBy(p => p.a.physicsId).ThenBy(p => p.b.physicsId).ToList();

            var now = found.ToDictionary(p => p.Key);
            List<Pair> previous = touching;
            var before = new Dictionary<long, Pair>();
            foreach (Pair p in previous) before[p.Key] = p;
            touching = found;
            foreach (Pair p in previous)
                if (!p.dead && (!now.TryGetValue(p.Key, out Pair q) || q.trigger != p.trigger)) Exit(p);
            foreach (Pair p in found)
            {
                if (p.dead) continue;
                bool stay = before.TryGetValue(p.Key, out Pair old) && !old.dead && old.trigger == p.trigger;
                Deliver(p, p.trigger ? (stay ? "OnTriggerStay2D" : "OnTriggerEnter2D") : (stay ? "OnCollisionStay2D" : "OnCollisionEnter2D"), p.points);
            }
        }

        internal static void Forget(Component c)
        {
            if (!(c is Collider2D col)) return;
            foreach (Pair p in touching.ToArray())
            {
                if (p.dead || (p.a != (object)col && p.b != (object)col)) continue;
                p.dead = true;
                touching.Remove(p);
                Exit(p);
            }
        }

        private static bool Live(Collider2D c)
        {
            return !c.destroyed && c.enabled && !c.gameObject.destroyed && c.gameObject.activeInHierarchy;
        }

        private static void Step(Rigidbody2D rb, float dt)
        {
            if (!rb.isKinematic)
            {
                rb.velocity += (gravity * rb.gravityScale + rb.force / (rb.mass > 0f ? rb.mass : 1f)) * dt;
            }
            rb.force = Vector2.zero;
            if (rb.targetPosition.HasValue) rb.position = rb.targetPosition.Value;
            else if (rb.velocity.x != 0f || rb.velocity.y != 0f) rb.position = rb.position + rb.velocity * dt;
            if (rb.targetRotation.HasValue) rb.rotation = rb.targetRotation.Value;
            else if (rb.angularVelocity != 0f) rb.rotation = rb.rotation + rb.angularVelocity * dt;
            rb.targetPosition = null;
            rb.targetRotation = null;
        }

        internal static Rigidbody2D BodyOf(Collider2D c)
        {
            for (Transform t = c.transform; t != null; t = t.parentRef)
                foreach (Component comp in t.gameObject.components)
                    if (comp is Rigidbody2D rb && !rb.destroyed) return rb;
            return null;
        }

        private static Shape MakeShape(Collider2D c, int index)
        {
            if (c.physicsId == 0) c.physicsId = ++nextId;
            var s = new Shape { collider = c, body = BodyOf(c), index = index };
            Transform t = c.transform;
            if (c is CircleCollider2D circle)
            {
                Vector3 scale = t.lossyScale;
                s.center = t.TransformPoint(c.offset);
                s.radius = Math.Abs(circle.radius) * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
                s.minX = s.center.x - s.radius; s.maxX = s.center.x + s.radius;
                s.minY = s.center.y - s.radius; s.maxY = s.center.y + s.radius;
                return s;
            }
            Vector2[] local;
            if (c is BoxCollider2D box)
            {
                float hx = box.size.x / 2f, hy = box.size.y / 2f;
                local = new[] { new Vector2(-hx, -hy), new Vector2(hx, -hy), new Vector2(hx, hy), new Vector2(-hx, hy) };
            }
            else local = c is PolygonCollider2D poly ? poly.localPoints : new Vector2[0];
            s.poly = new Vector2[local.Length];
            s.minX = s.minY = float.MaxValue;
            s.maxX = s.maxY = float.MinValue;
            for (int i = 0; i < local.Length; i++)
            {
                Vector2 p = t.TransformPoint(local[i] + c.offset);
                s.poly[i] = p;
                s.minX = Math.Min(s.minX, p.x); s.maxX = Math.Max(s.maxX, p.x);
                s.minY = Math.Min(s.minY, p.y); s.maxY = Math.Max(s.maxY, p.y);
            }
            return s;
        }

        private static void Exit(Pair p)
        {
            Deliver(p, p.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", new Vector2[0]);
        }

        private static void Deliver(Pair p, string message, Vector2[] points)
        {
            DeliverTo(p.a, p.b, p, message, points);
            if (!p.dead || message.EndsWith("Exit2D")) DeliverTo(p.b, p.a, p, message, points);
        }

        private static void DeliverTo(Collider2D self, Collider2D other, Pair p, string message, Vector2[] points)
        {
            object arg = other;
            if (!p.trigger)
                arg = new Collision2D { collider = other, body = BodyOf(other), contacts = points.Select(pt => new ContactPoint2D { point = pt }).ToArray() };
            GameObject own = self.gameObject;
            Rigidbody2D rb = BodyOf(self);
            if (own.activeInHierarchy) Loop.Send(own, message, arg);
            if (rb != null && rb.gameObject != own && rb.gameObject.activeInHierarchy) Loop.Send(rb.gameObject, message, arg);
        }

        private static Vector2[] Overlap(Shape s, Shape t)
        {
            if (s.poly == null && t.poly == null) return CircleCircle(s, t);
            if (s.poly == null) return CirclePoly(s, t.poly);
            if (t.poly == null) return CirclePoly(t, s.poly);
            return PolyPoly(s.poly, t.poly);
        }

        private static Vector2[] CircleCircle(Shape s, Shape t)
        {
            Vector2 d = t.center - s.center;
            float dist = d.magnitude;
            if (dist > s.radius + t.radius) return null;
            if (dist < 1e-6f) return new[] { s.center };
            return new[] { s.center + d / dist * ((dist + s.radius - t.radius) / 2f) };
        }

        private static Vector2[] CirclePoly(Shape c, Vector2[] poly)
        {
            if (poly.Length == 0) return null;
            var points = new List<Vector2>();
            bool near = false;
            Vector2 closest = poly[0];
            float best = float.MaxValue;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 p = poly[i], q = poly[(i + 1) % poly.Length];
                Vector2 cp = ClosestOnSegment(c.center, p, q);
                float dist = (cp - c.center).magnitude;
                if (dist < best) { best = dist; closest = cp; }
                if (dist > c.radius) continue;
                near = true;
                SegmentCircle(p, q, c.center, c.radius, points);
            }
            bool inside = Inside(c.center, poly);
            if (!near && !inside) return null;
            if (points.Count == 0) points.Add(inside ? c.center : closest);
            return Distinct(points);
        }

        private static Vector2[] PolyPoly(Vector2[] a, Vector2[] b)
        {
            var points = new List<Vector2>();
            for (int i = 0; i < a.Length; i++)
                for (int j = 0; j < b.Length; j++)
                    if (SegmentsCross(a[i], a[(i + 1) % a.Length], b[j], b[(j + 1) % b.Length], out Vector2 hit)) points.Add(hit);
            if (points.Count == 0)
            {
                foreach (Vector2 p in a) if (Inside(p, b)) points.Add(p);
                foreach (Vector2 p in b) if (Inside(p, a)) points.Add(p);
            }
            return points.Count == 0 ? null : Distinct(points);
        }

        private static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
        private static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

        private static bool SegmentsCross(Vector2 p, Vector2 p2, Vector2 q, Vector2 q2, out Vector2 hit)
        {
            hit = p;
            Vector2 r = p2 - p, s = q2 - q;
            float denom = Cross(r, s);
            if (Math.Abs(denom) < 1e-9f) return false;
            float t = Cross(q - p, s) / denom, u = Cross(q - p, r) / denom;
            const float eps = 1e-5f;
            if (t < -eps || t > 1f + eps || u < -eps || u > 1f + eps) return false;
            hit = p + r * t;
            return true;
        }

        private static Vector2 ClosestOnSegment(Vector2 c, Vector2 p, Vector2 q)
        {
            Vector2 d = q - p;
            float len = Dot(d, d);
            if (len < 1e-12f) return p;
            return p + d * Mathf.Clamp01(Dot(c - p, d) / len);
        }

        private static void SegmentCircle(Vector2 p, Vector2 q, Vector2 c, float r, List<Vector2> points)
        {
            Vector2 d = q - p, f = p - c;
            float a = Dot(d, d), b = 2f * Dot(f, d), k = Dot(f, f) - r * r;
            if (a < 1e-12f) return;
            float disc = b * b - 4f * a * k;
            if (disc < 0f) return;
            float root = (float)Math.Sqrt(disc);
            foreach (float t in new[] { (-b - root) / (2f * a), (-b + root) / (2f * a) })
                if (t >= 0f && t <= 1f) points.Add(p + d * t);
        }

        private static bool Inside(Vector2 pt, Vector2[] poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                Vector2 a = poly[i], b = poly[j];
                if ((a.y > pt.y) != (b.y > pt.y) && pt.x < (b.x - a.x) * (pt.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        private static Vector2[] Distinct(List<Vector2> points)
        {
            var result = new List<Vector2>();
            foreach (Vector2 p in points) if (!result.Any(q => (q - p).sqrMagnitude < 1e-8f)) result.Add(p);
            return result.ToArray();
        }
    }

    public static partial class Headless
    {
        static partial void ResetPhysics() { Physics2D.Reset(); }
    }
}
