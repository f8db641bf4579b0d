// Stand-in for Unity: 2D colliders, rigidbodies and queries. Colliders are axis-aligned boxes or circles
// (rotation ignored, scale applied); bodies move by their velocity with linear drag and no gravity.
// Triggers: each frame, a trigger overlapping another collider (one of them on a Rigidbody2D) sends
// OnTriggerEnter2D to both objects when the overlap begins and OnTriggerExit2D when it ends.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal virtual Vector2 LocalExtents => Vector2.zero;
        internal Vector2 Center
        {
            get { Vector3 p = transform.position, s = transform.lossyScale; return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y); }
        }
        internal Vector2 Extents
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(LocalExtents.x * Math.Abs(s.x), LocalExtents.y * Math.Abs(s.y)); }
        }
        public Bounds bounds
        {
            get { Vector2 c = Center, e = Extents; return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(e.x * 2, e.y * 2, 0)); }
        }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>(true);

        public virtual bool OverlapPoint(Vector2 point)
        {
            Vector2 c = Center, e = Extents;
            return Math.Abs(point.x - c.x) <= e.x && Math.Abs(point.y - c.y) <= e.y;
        }

        // Does this collider's box cross the box min..max (strictly)?
        internal bool OverlapsBox(Vector2 min, Vector2 max)
        {
            Vector2 c = Center, e = Extents;
            return c.x - e.x < max.x && c.x + e.x > min.x && c.y - e.y < max.y && c.y + e.y > min.y;
        }

        internal bool Queryable(int layerMask) => enabled && !destroyed && gameObject.activeInHierarchy && StandIn.Live(gameObject)
            && ((1 << gameObject.layer) & layerMask) != 0;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalExtents => size / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector2 LocalExtents => new Vector2(radius, radius);
        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 c = Center, e = Extents;
            return (point - c).magnitude <= Math.Max(e.x, e.y);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float drag { get; set; }
        public float mass { get; set; } = 1;
        public bool isKinematic { get; set; }
        [NonSerialized] Vector2 force;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        internal void Step(float dt)
        {
            if (isKinematic) { force = Vector2.zero; return; }
            velocity = (velocity + force / mass * dt) * (1 / (1 + drag * dt));
            force = Vector2.zero;
            if (velocity != Vector2.zero) position += velocity * dt;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        internal static readonly Dictionary<(int, int), (Collider2D a, Collider2D b)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        // Enabled colliders of active objects in the layer mask, by increasing z.
        static Collider2D[] Query(int layerMask, Func<Collider2D, bool> hit)
            => StandIn.colliders.Where(c => c.Queryable(layerMask) && hit(c)).OrderBy(c => c.transform.position.z).ToArray();

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => Query(layerMask, c => c.OverlapPoint(point));

        internal static void Step(float dt)
        {
            foreach (var body in StandIn.bodies.ToArray())
                if (!body.destroyed && StandIn.Live(body.gameObject) && body.gameObject.activeInHierarchy) body.Step(dt);

            var live = StandIn.colliders.Where(c => c.Queryable(AllLayers)).Select(c => (c, body: c.attachedRigidbody)).ToList();
            var now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            foreach (var (a, ra) in live)
            {
                if (!a.isTrigger) continue;
                var e = a.Extents; var ca = a.Center;
                foreach (var (b, rb) in live)
                {
                    if (ReferenceEquals(a, b) || ra is null && rb is null || ReferenceEquals(ra, rb)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
                    if (!now.ContainsKey(key) && b.OverlapsBox(ca - e, ca + e)) now[key] = (a, b);
                }
            }
            foreach (var kv in now)
                if (!contacts.ContainsKey(kv.Key)) Notify("OnTriggerEnter2D", kv.Value.Item1, kv.Value.Item2);
            foreach (var kv in contacts.ToArray())
                if (!now.ContainsKey(kv.Key)) Notify("OnTriggerExit2D", kv.Value.a, kv.Value.b);
            contacts.Clear();
            foreach (var kv in now) contacts[kv.Key] = kv.Value;
        }

        // Trigger messages reach every MonoBehaviour of the object, enabled or not, as in Unity.
        static void Notify(string message, Collider2D a, Collider2D b)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                if (!self.destroyed)
                    foreach (var c in self.gameObject.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) StandIn.Send(mb, message, other, true);
        }
    }
}
