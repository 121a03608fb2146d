// Part of the stand-in for the Unity engine (UnityEngine), written for this project: plain 2D physics. Bodies move by
// velocity, forces, gravity and drag each fixed step (forces only move a dynamic body); colliders overlap by their world
// bounds (circles by distance) and get trigger/collision messages; a dynamic body is pushed out of a solid collider it
// runs into.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public sealed class Rigidbody2D : Component
    {
        internal Vector2 m_Force;
        internal float m_Torque;
        internal Vector2? m_MoveTo;
        internal float? m_RotateTo;
        bool m_Sleeping;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public bool simulated { get; set; } = true;
        public RigidbodyConstraints2D constraints { get; set; }
        public bool freezeRotation { get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; } set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; } }
        public float inertia
        {
            get
            {
                float i = 0f;
                foreach (Collider2D c in GetComponentsInChildren<Collider2D>()) if (!c.isTrigger) i += c.Inertia(mass);
                return i > 0f ? i : mass * 0.1f;
            }
            // A set value is ignored in this stub, so inertia is always worked out from the
            // colliders, unlike Unity, where setting it overrides the automatic value.
            set { }
        }
        public Vector2 position { get { return transform.position; } set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); } }
        public float rotation { get { return transform.eulerAngles.z; } set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); } }

        public void AddForce(Vector2 force, ForceMode2D mode) { if (bodyType != RigidbodyType2D.Dynamic) return; m_Sleeping = false; if (mode == ForceMode2D.Impulse) velocity += force / mass; else m_Force += force; }
        public void AddRelativeForce(Vector2 force) { AddForce(GetRelativeVector(force), ForceMode2D.Force); }
        public void AddRelativeForce(Vector2 force, ForceMode2D mode) { AddForce(GetRelativeVector(force), mode); }
        public void AddTorque(float torque, ForceMode2D mode) { if (bodyType != RigidbodyType2D.Dynamic) return; m_Sleeping = false; if (mode == ForceMode2D.Impulse) angularVelocity += torque / inertia * Mathf.Rad2Deg; else m_Torque += torque; }
        public Vector2 GetRelativeVector(Vector2 v) { return Quaternion.Euler(0f, 0f, rotation) * v; }
        public void Sleep() { m_Sleeping = true; velocity = Vector2.zero; angularVelocity = 0f; }

        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static || m_Sleeping) { m_Force = Vector2.zero; m_Torque = 0f; return; }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (Physics2D.gravity * gravityScale + m_Force / mass) * dt;
                angularVelocity += m_Torque / inertia * Mathf.Rad2Deg * dt;
                velocity *= 1f / (1f + dt * drag);
                angularVelocity *= 1f / (1f + dt * angularDrag);
            }
            m_Force = Vector2.zero; m_Torque = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity = new Vector2(0f, velocity.y);
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity = new Vector2(velocity.x, 0f);
            if (freezeRotation) angularVelocity = 0f;
            // A kinematic body is out of physics control (isKinematic as the game uses it): it keeps
            // its velocity but only MovePosition/MoveRotation move it.
            bool moves = bodyType == RigidbodyType2D.Dynamic;
            if (m_MoveTo.HasValue) { position = m_MoveTo.Value; m_MoveTo = null; }
            else if (moves && velocity != Vector2.zero) position += velocity * dt;
            if (m_RotateTo.HasValue) { rotation = m_RotateTo.Value; m_RotateTo = null; }
            else if (moves && angularVelocity != 0f) rotation += angularVelocity * dt;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal abstract Vector2[] LocalPoints();
        internal virtual bool IsCircle(out Vector2 center, out float radius) { center = Vector2.zero; radius = 0f; return false; }
        internal virtual float Inertia(float mass) { Vector2 min, max; WorldBox(out min, out max); Vector2 s = max - min; return mass * (s.x * s.x + s.y * s.y) / 12f; }
        internal void WorldBox(out Vector2 min, out Vector2 max)
        {
            if (IsCircle(out Vector2 c, out float r)) { min = c - new Vector2(r, r); max = c + new Vector2(r, r); return; }
            min = new Vector2(float.MaxValue, float.MaxValue); max = -min;
            foreach (Vector2 p in LocalPoints()) { Vector2 w = transform.TransformPoint(p); min = Vector2.Min(min, w); max = Vector2.Max(max, w); }
            if (min.x > max.x) min = max = transform.position;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2[] LocalPoints()
        {
            Vector2 h = size * 0.5f, o = offset;
            return new[] { o - h, o + new Vector2(h.x, -h.y), o + h, o + new Vector2(-h.x, h.y) };
        }
        internal override float Inertia(float mass) { Vector2 s = Vector2.Scale(size, transform.lossyScale); return mass * ((s.x * s.x + s.y * s.y) / 12f + offset.sqrMagnitude); }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        /// <summary>
        /// This stub always gives the collider's GameObject, where Unity gives the incoming
        /// rigidbody's GameObject whenever there is one.
        /// </summary>
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        static bool[,] s_IgnoreLayers = new bool[32, 32];
        static HashSet<(Collider2D, Collider2D)> s_IgnorePairs = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Collider2D, Collider2D), bool> s_Contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) { return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a); }
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore) { if (ignore) s_IgnorePairs.Add(Key(a, b)); else s_IgnorePairs.Remove(Key(a, b)); }
        public static void IgnoreLayerCollision(int l1, int l2, bool ignore) { s_IgnoreLayers[l1, l2] = s_IgnoreLayers[l2, l1] = ignore; }

        const float Skin = 0.01f;   // colliders this close stay in contact
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 push, out Vector2 point)
        {
            push = point = Vector2.zero;
            bool ca = a.IsCircle(out Vector2 pa, out float ra), cb = b.IsCircle(out Vector2 pb, out float rb);
            if (ca && cb)
            {
                Vector2 d = pa - pb;
                float m = d.magnitude;
                if (m >= ra + rb + Skin) return false;
                push = (m > 1E-05f ? d / m : Vector2.up) * Mathf.Max(0f, ra + rb - m);
                point = pb + (m > 1E-05f ? d / m : Vector2.up) * rb;
                return true;
            }
            // Circles apart, shapes are compared only by their axis-aligned world boxes, so a
            // rotated box counts as filling its whole bounding box, unlike Unity, which tests the
            // real shapes.
            a.WorldBox(out Vector2 amin, out Vector2 amax);
            b.WorldBox(out Vector2 bmin, out Vector2 bmax);
            float ox = Mathf.Min(amax.x, bmax.x) - Mathf.Max(amin.x, bmin.x), oy = Mathf.Min(amax.y, bmax.y) - Mathf.Max(amin.y, bmin.y);
            if (ox <= -Skin || oy <= -Skin) return false;
            ox = Mathf.Max(ox, 0f); oy = Mathf.Max(oy, 0f);
            point = new Vector2((Mathf.Max(amin.x, bmin.x) + Mathf.Min(amax.x, bmax.x)) / 2f, (Mathf.Max(amin.y, bmin.y) + Mathf.Min(amax.y, bmax.y)) / 2f);
            if (ox < oy) push = new Vector2((amin.x + amax.x) < (bmin.x + bmax.x) ? -ox : ox, 0f);
            else push = new Vector2(0f, (amin.y + amax.y) < (bmin.y + bmax.y) ? -oy : oy);
            return true;
        }

        internal static void Step(float dt)
        {
            foreach (Object o in Engine.FindLive(typeof(Rigidbody2D)))
            {
                Rigidbody2D rb = (Rigidbody2D)o;
                if (rb.simulated) rb.Step(dt);
            }
            List<Collider2D> cols = new List<Collider2D>();
            foreach (Object o in Engine.FindLive(typeof(Collider2D))) { Collider2D c = (Collider2D)o; if (c.enabled && (c.attachedRigidbody == null || c.attachedRigidbody.simulated)) cols.Add(c); }
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            var events = new List<KeyValuePair<(Collider2D, Collider2D), string>>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    if (s_IgnoreLayers[a.gameObject.layer, b.gameObject.layer] || s_IgnorePairs.Contains(Key(a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynA = ra != null && ra.bodyType == RigidbodyType2D.Dynamic, dynB = rb != null && rb.bodyType == RigidbodyType2D.Dynamic;
                    if (!trigger && !dynA && !dynB) continue;
                    if (!Overlap(a, b, out Vector2 push, out Vector2 point)) continue;
                    var key = Key(a, b);
                    now[key] = trigger;
                    bool had = s_Contacts.ContainsKey(key);
                    if (!trigger) Separate(ra, rb, dynA, dynB, push);
                    events.Add(new KeyValuePair<(Collider2D, Collider2D), string>(key, (trigger ? "OnTrigger" : "OnCollision") + (had ? "Stay2D" : "Enter2D")));
                }
            foreach (var p in s_Contacts)
                if (!now.ContainsKey(p.Key) && p.Key.Item1 && p.Key.Item2)
                    events.Add(new KeyValuePair<(Collider2D, Collider2D), string>(p.Key, (p.Value ? "OnTrigger" : "OnCollision") + "Exit2D"));
            s_Contacts = now;
            foreach (var e in events)
            {
                Collider2D a = e.Key.Item1, b = e.Key.Item2;
                if (!a || !b) continue;
                bool trigger = e.Value.StartsWith("OnTrigger");
                Deliver(a, e.Value, trigger ? (object)b : MakeCollision(a, b));
                Deliver(b, e.Value, trigger ? (object)a : MakeCollision(b, a));
            }
        }
        // A dynamic body that runs into a solid collider is pushed back out and loses its speed into it.
        static void Separate(Rigidbody2D ra, Rigidbody2D rb, bool dynA, bool dynB, Vector2 push)
        {
            // Separation only moves the bodies and removes their approaching speed, with no bounce
            // and no friction, unlike Unity, which applies the physics materials' bounciness and
            // friction.
            Vector2 n = push.normalized;
            float share = dynA && dynB ? 0.5f : 1f;
            if (dynA) { ra.position += push * share; float v = Vector2.Dot(ra.velocity, n); if (v < 0f) ra.velocity -= n * v; }
            if (dynB) { rb.position -= push * share; float v = Vector2.Dot(rb.velocity, -n); if (v < 0f) rb.velocity += n * v; }
        }
        static Collision2D MakeCollision(Collider2D self, Collider2D other)
        {
            Rigidbody2D rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            Overlap(self, other, out Vector2 push, out Vector2 point);
            Vector2 vs = rs != null ? rs.velocity : Vector2.zero, vo = ro != null ? ro.velocity : Vector2.zero;
            // Each collision carries a single contact point at the middle of the overlap, where
            // Unity reports the actual contact points.
            return new Collision2D
            {
                collider = other, otherCollider = self, rigidbody = ro, otherRigidbody = rs, relativeVelocity = vo - vs,
                contacts = new[] { new ContactPoint2D { point = point, normal = push.normalized, collider = other, otherCollider = self } }
            };
        }
        static void Deliver(Collider2D self, string message, object arg)
        {
            GameObject go = self.gameObject;
            Rigidbody2D rb = self.attachedRigidbody;
            foreach (GameObject target in rb != null && rb.gameObject != go ? new[] { go, rb.gameObject } : new[] { go })
                foreach (Component c in target.GetComponents<MonoBehaviour>())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && target.IsLive) Engine.Send(mb, message, arg);
        }
    }
}
