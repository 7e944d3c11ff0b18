// Stand-in for the game engine's physics (UnityEngine): box, sphere and capsule colliders as
// axis-aligned boxes, rigidbodies moved by force and drag (no gravity, no collision response),
// raycasts and linecasts, and the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public class PhysicMaterial : Object
    {
        public float staticFriction, dynamicFriction;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public PhysicMaterial material;
        public Vector3 center;

        protected virtual Vector3 extents => Vector3.zero;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal Vector3 min => transform.TransformPoint(center) - size;
        internal Vector3 max => transform.TransformPoint(center) + size;

        Vector3 size
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return Vector3.Scale(extents, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 extents => size * 0.5f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        protected override Vector3 extents => new Vector3(radius, radius, radius);
    }

    // Upright, along y.
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        protected override Vector3 extents => new Vector3(radius, Math.Max(height / 2, radius), radius);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag, mass = 1;
        public bool isKinematic;
        [NonSerialized] Vector3 _force;

        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>
        /// Only the default force mode exists: the force is held until the next step and applied
        /// over it as force times dt over mass, with no overload taking a mode as the engine has.
        /// </summary>
        public void AddForce(Vector3 force) => _force += force;

        internal void step(float dt)
        {
            if (!isKinematic)
            {
                velocity = (velocity + _force * (dt / mass)) * Math.Max(0, 1 - drag * dt);
                transform.position += velocity * dt;
            }
            _force = Vector3.zero;
        }
    }

    /// <summary>
    /// Carries only the other object, where the engine's Collision also gives contact points,
    /// impulse, relative velocity and the other collider and rigidbody.
    /// </summary>
    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();

        internal static void Reset() => _contacts.Clear();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        // The nearest hit; a ray does not hit a collider it starts inside.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            foreach (Collider collider in colliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                if (collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                float near = 0, far = maxDistance;
                Vector3 normal = Vector3.zero;
                Vector3 min = collider.min, max = collider.max;
                bool hit = true;
                for (int axis = 0; axis < 3 && hit; axis++)
                {
                    if (Math.Abs(d[axis]) < 1e-9f)
                    {
                        hit = origin[axis] >= min[axis] && origin[axis] <= max[axis];
                        continue;
                    }
                    float t1 = (min[axis] - origin[axis]) / d[axis], t2 = (max[axis] - origin[axis]) / d[axis];
                    if (Math.Min(t1, t2) > near)
                    {
                        near = Math.Min(t1, t2);
                        normal = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
                        normal = d[axis] > 0 ? -normal : normal;
                    }
                    far = Math.Min(far, Math.Max(t1, t2));
                    hit = near <= far;
                }
                if (hit && normal.sqrMagnitude > 0 && (hitInfo.collider == null || near < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = origin + d * near, normal = normal, distance = near, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);

        static List<Collider> colliders() =>
            Engine.scene.SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToList();

        // Moves the bodies, then messages each pair that overlaps, or stopped overlapping, since the last step.
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Engine.scene.SelectMany(go => go.GetComponents<Rigidbody>()).ToArray()) body.step(dt);
            List<Collider> all = colliders();
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (bodies[i] == bodies[j] || !overlap(a, b)) continue;
                    contacts.Add((a, b));
                    bool touching = _contacts.Contains((a, b));
                    // Collisions get only an enter message here; the engine also sends
                    // OnCollisionStay while two colliders touch and OnCollisionExit when they
                    // part.
                    if (a.isTrigger || b.isTrigger) message(touching ? "OnTriggerStay" : "OnTriggerEnter", a, b);
                    else if (!touching) message("OnCollisionEnter", a, b);
                }
            }
            // Pairs that ended because a collider was switched off or its object deactivated get no exit.
            foreach (var (a, b) in _contacts.Where(p => !contacts.Contains(p) && all.Contains(p.Item1) && all.Contains(p.Item2)))
            {
                if (a.isTrigger || b.isTrigger) message("OnTriggerExit", a, b);
            }
            _contacts = contacts;
        }

        static bool overlap(Collider a, Collider b)
        {
            Vector3 minA = a.min, maxA = a.max, minB = b.min, maxB = b.max;
            return minA.x < maxB.x && maxA.x > minB.x && minA.y < maxB.y && maxA.y > minB.y && minA.z < maxB.z && maxA.z > minB.z;
        }

        // Each side's object, and its rigidbody's object, hears of the other collider.
        static void message(string name, Collider a, Collider b)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                object argument = name == "OnCollisionEnter" ? new Collision { gameObject = other.gameObject } : (object)other;
                GameObject body = self.attachedRigidbody?.gameObject;
                self.gameObject.SendMessage(name, argument);
                if (body != null && body != self.gameObject) body.SendMessage(name, argument);
            }
        }
    }
}
