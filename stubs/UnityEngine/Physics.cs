// Stand-in for the Unity engine (UnityEngine): plain physics (colliders as world boxes, moving bodies, collisions,
// overlap queries), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        protected abstract Bounds LocalBox { get; }

        // The world box around the collider's local box.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                var b = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3(
                        (i & 1) == 0 ? local.min.x : local.max.x,
                        (i & 2) == 0 ? local.min.y : local.max.y,
                        (i & 4) == 0 ? local.min.z : local.max.z)));
                return b;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        protected override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    // Treated as a unit box.
    public class MeshCollider : Collider
    {
        protected override Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;

        // A force acts for one physics step.
        public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime / mass; }
        /// <summary>
        /// The torque is divided by mass here. Unity divides it by the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque) { angularVelocity += torque * Time.fixedDeltaTime / mass; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Colliders()
        {
            return Host.AllObjects(true).SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed);
        }

        /// <summary>
        /// The sphere is tested against each collider's world-aligned box, so a rotated box's
        /// larger box and its empty corners count as hits. Unity tests the collider's own shape.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        static bool IsInside(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        // Where along the move (0..1) the moving box first enters the other box, or -1.
        static float Entry(Bounds moving, Vector3 move, Bounds other)
        {
            Vector3 min = other.min - moving.extents, max = other.max + moving.extents, p = moving.center;
            float enter = 0f, exit = 1f;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                float s = i == 0 ? p.x : i == 1 ? p.y : p.z, d = i == 0 ? move.x : i == 1 ? move.y : move.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (s <= lo || s >= hi) inside = false;
                if (Math.Abs(d) < 1e-9f) { if (s < lo || s > hi) return -1; continue; }
                float t0 = (lo - s) / d, t1 = (hi - s) / d;
                if (t0 > t1) { float x = t0; t0 = t1; t1 = x; }
                enter = Math.Max(enter, t0);
                exit = Math.Min(exit, t1);
                if (enter > exit) return -1;
            }
            // Already touching: no new contact.
            return inside ? -1 : enter;
        }

        /// <summary>
        /// Moves every non-kinematic body; one that meets another object's solid collider stops at it and both get
        /// OnCollisionEnter, for the first collider along its path only.
        /// </summary>
        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            foreach (Rigidbody body in Host.AllObjects(true).SelectMany(go => go.components.OfType<Rigidbody>()).ToList())
            {
                if (body.destroyed || body.isKinematic || !body.gameObject.activeInHierarchy) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                Transform t = body.transform;
                Vector3 move = body.velocity * dt;
                Collider own = t.gameObject.GetComponents<Collider>().FirstOrDefault(c => c.enabled && !c.isTrigger);
                Collider hit = null;
                float first = 2f;
                if (own != null)
                {
                    Bounds b = own.bounds;
                    foreach (Collider c in Colliders())
                    {
                        // Triggers are passed over entirely, so nothing here calls OnTriggerEnter.
                        // Unity sends that message when a collider enters a trigger.
                        if (c.isTrigger || IsInside(c.transform, t)) continue;
                        float e = Entry(b, move, c.bounds);
                        if (e >= 0 && e < first) { first = e; hit = c; }
                    }
                }
                if (hit == null) t.position += move;
                else
                {
                    t.position += move * Math.Max(0f, first - 1e-4f);
                    Vector3 before = body.velocity;
                    var collision = new Collision { collider = hit };
                    foreach (Component c in t.gameObject.components.ToArray()) Collide(c, collision);
                    var back = new Collision { collider = own };
                    foreach (Component c in hit.gameObject.components.ToArray()) Collide(c, back);
                    if (!body.destroyed && body.velocity == before) body.velocity = Vector3.zero;
                }
                if (body.angularVelocity.sqrMagnitude > 0)
                    t.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * dt * Mathf.Rad2Deg, body.angularVelocity) * t.rotation;
            }
        }

        static void Collide(Component c, Collision collision)
        {
            if (c.destroyed || !(c is MonoBehaviour)) return;
            var m = Host.FindMethod(c.GetType(), "OnCollisionEnter");
            if (m != null) Host.Call(c, m, collision);
        }
    }
}
