// Stand-in for Unity's physics (UnityEngine, UnityEngine.AI): axis-aligned box colliders,
// raycasts, trigger and collision messages, mouse messages, Rigidbody forces and a NavMeshAgent
// that walks straight to its destination. Not Unity and not a physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Moves each rigidbody and agent on active objects every step, then finds every pair of live
    /// box colliders whose axis-aligned bounds overlap and that have a Rigidbody on at least one
    /// side. It compares those pairs with the previous step's to send Enter, Stay and Exit
    /// messages. Raycasts return the nearest box found by a slab test.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2f; }
        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Intersects(Bounds o) =>
            min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;

        /// <summary>Slab test; the distance along the ray to the box, 0 from inside.</summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            double tmin = 0, tmax = double.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                double o = ray.origin[i], d = ray.direction[i], lo = min[i], hi = max[i];
                if (Math.Abs(d) < 1e-9) { if (o < lo || o > hi) { distance = 0; return false; } continue; }
                double t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { distance = 0; return false; }
            }
            distance = (float)tmin;
            return true;
        }
    }

    public class Collider : Component
    {
        bool enabledState = true;
        public bool enabled { get => enabledState; set { enabledState = value; World.version++; } }
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal virtual bool Solid => false;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>Axis-aligned: the object's rotation is not applied.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
        internal override bool Solid => true;
    }

    /// <summary>Takes no part in raycasts or contacts here.</summary>
    public class TerrainCollider : Collider { }

    /// <summary>A body of mass 1 without gravity or drag.</summary>
    public class Rigidbody : Component
    {
        Vector3 velocity;
        public bool isKinematic { get; set; }

        /// <summary>A force acts over one fixed step; the object then moves with its velocity.</summary>
        public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime;

        /// <summary>
        /// A kinematic body still gains velocity from AddForce and starts moving with it once
        /// isKinematic is cleared; in Unity, forces have no effect on a kinematic body.
        /// </summary>
        internal void Move(float dt)
        {
            if (!isKinematic) transform.position += velocity * dt;
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static GameObject hovered, pressed;

        static (int version, List<Collider> list) liveColliders = (-1, null);
        static List<Collider> Live() => World.Cached(ref liveColliders, () => World.objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && c.Solid && !c.destroyed).ToList());

        /// <summary>
        /// A box that holds the ray's origin counts as a hit at distance 0 here, while Unity's
        /// Raycast does not report colliders that the ray starts inside.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (Collider c in Live())
                if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d };
                }
            return hitInfo.collider != null;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity) => Raycast(ray, out _, maxDistance);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance);

        internal static void Reset() { triggers.Clear(); contacts.Clear(); hovered = pressed = null; }

        /// <summary>One step: bodies and agents move, then overlapping colliders get their messages.</summary>
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in World.objects.Where(g => g.activeInHierarchy).ToList())
            {
                go.GetComponent<Rigidbody>()?.Move(dt);
                foreach (var agent in go.components.OfType<AI.NavMeshAgent>().Where(a => a.live)) agent.Move(dt);
            }

            List<Collider> live = Live();
            var bodies = live.Select(c => c.attachedRigidbody).ToList();
            var boxes = live.Select(c => c.bounds).ToList();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            var nowContacts = new HashSet<(Collider, Collider)>();
            // A kinematic body counts as a body here, so a kinematic body touching a collider that
            // has no body gets OnCollision messages, which Unity does not send.
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    // As in Unity: one side needs a body, and colliders of the same body never meet.
                    if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j]) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    (live[i].isTrigger || live[j].isTrigger ? nowTriggers : nowContacts).Add((live[i], live[j]));
                }

            var stillLive = new HashSet<Collider>(live);
            Report(triggers, nowTriggers, stillLive, "OnTrigger", false);
            Report(contacts, nowContacts, stillLive, "OnCollision", true);
        }

        /// <summary>Enter for a new pair, Stay for a kept one, Exit for one that parted while both stayed live.</summary>
        static void Report(HashSet<(Collider, Collider)> before, HashSet<(Collider, Collider)> now, HashSet<Collider> live, string kind, bool collision)
        {
            foreach (var p in now) Both(p, kind + (before.Contains(p) ? "Stay" : "Enter"), collision);
            foreach (var p in before.Where(p => !now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)).ToList()) Both(p, kind + "Exit", collision);
            before.Clear();
            before.UnionWith(now);
        }

        static void Both((Collider a, Collider b) p, string message, bool collision)
        {
            Tell(p.a, p.b, message, collision);
            Tell(p.b, p.a, message, collision);
        }

        static void Tell(Collider self, Collider other, string message, bool collision)
        {
            object arg = collision ? new Collision { collider = other } : (object)other;
            World.SendToObject(self.gameObject, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) World.SendToObject(body.gameObject, message, arg);
        }

        /// <summary>OnMouseOver, Exit, Down, Drag and Up from the main camera's ray under the mouse.</summary>
        internal static void MouseMessages()
        {
            // OnMouseEnter and OnMouseUpAsButton are never sent here, unlike in Unity.
            Camera cam = Camera.main;
            GameObject now = null;
            if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit)) now = hit.collider.gameObject;
            if (hovered != null && hovered != now) World.SendToObject(hovered, "OnMouseExit");
            hovered = now;
            if (now != null) World.SendToObject(now, "OnMouseOver");
            if (Input.GetMouseButtonDown(0) && now != null) { pressed = now; World.SendToObject(now, "OnMouseDown"); }
            else if (Input.GetMouseButton(0) && pressed != null) World.SendToObject(pressed, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                World.SendToObject(pressed, "OnMouseUp");
                pressed = null;
            }
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks in a straight line to its destination at its speed; there is no nav mesh.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3? target;
        public float speed { get; set; } = 3.5f;
        public Vector3 destination { get => target ?? transform.position; set => target = value; }

        internal void Move(float dt)
        {
            if (target.HasValue) transform.position = Vector3.MoveTowards(transform.position, target.Value, speed * dt);
        }
    }
}
