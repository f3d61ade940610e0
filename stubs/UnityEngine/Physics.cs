// Stand-in for the game engine (UnityEngine, Unity 4 API): colliders, the character controller and
// physics queries, all on axis-aligned boxes. Not the real engine's physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The world-space box around the collider.</summary>
        public abstract Bounds bounds { get; }

        internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }

        protected Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Vector3 half = Vector3.Scale(transform.lossyScale, size) * 0.5f, extents = Vector3.zero;
            Quaternion rotation = transform.rotation;
            for (int axis = 0; axis < 3; axis++) {
                Vector3 edge = Vector3.zero;
                edge[axis] = half[axis];
                edge = rotation * edge;
                extents = extents + new Vector3(Math.Abs(edge.x), Math.Abs(edge.y), Math.Abs(edge.z));
            }
            return new Bounds(transform.TransformPoint(center), extents * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds { get { return WorldBox(center, size); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float height = 2f;
        public float radius = 0.5f;

        public override Bounds bounds { get { return WorldBox(center, new Vector3(radius * 2f, height, radius * 2f)); } }
    }

    public class CharacterController : Collider
    {
        const float Skin = 0.001f;

        public Vector3 center;
        public float height = 2f;
        public float radius = 0.5f;

        public bool isGrounded { get; private set; }

        public override Bounds bounds { get { return WorldBox(center, new Vector3(radius * 2f, height, radius * 2f)); } }

        /// <summary>
        /// Moves axis by axis, stopping at the face of the first solid collider in the way; grounded
        /// when a downward move stops on a top. Each collider hit gets OnControllerColliderHit.
        /// </summary>
        public void Move(Vector3 motion)
        {
            isGrounded = false;
            List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
            for (int axis = 0; axis < 3; axis++) {
                float step = motion[axis];
                if (step == 0f) continue;
                Bounds me = bounds;
                Collider blocker = null;
                foreach (Collider other in Physics.Colliders()) {
                    if (other.isTrigger || other.gameObject == gameObject) continue;
                    Bounds box = other.bounds;
                    bool across = true;
                    for (int a = 0; a < 3; a++)
                        if (a != axis) across &= me.min[a] < box.max[a] - Skin && box.min[a] < me.max[a] - Skin;
                    if (!across) continue;
                    if (step > 0f && me.max[axis] <= box.min[axis] + Skin && me.max[axis] + step > box.min[axis]) {
                        step = box.min[axis] - me.max[axis];
                        blocker = other;
                    }
                    else if (step < 0f && me.min[axis] >= box.max[axis] - Skin && me.min[axis] + step < box.max[axis]) {
                        step = box.max[axis] - me.min[axis];
                        blocker = other;
                    }
                }
                Vector3 position = transform.position;
                position[axis] += step;
                transform.position = position;
                if (blocker == null) continue;
                Vector3 normal = Vector3.zero;
                normal[axis] = motion[axis] > 0f ? -1f : 1f;
                if (normal.y > 0f) isGrounded = true;
                hits.Add(new ControllerColliderHit { collider = blocker, normal = normal, moveDirection = motion.normalized });
            }
            foreach (ControllerColliderHit hit in hits) Host.Message(gameObject, "OnControllerColliderHit", hit);
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 normal;
        public Vector3 moveDirection;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Vector3 normal;
    }

    public static class Physics
    {
        internal static Collider[] Colliders() { return Host.All<Collider>().Where(c => c.Live).ToArray(); }

        /// <summary>The nearest hit, skipping colliders the ray starts inside.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in Colliders()) {
                RaycastHit hit;
                if (Cast(c, c.bounds, origin, direction, out hit) && hit.distance >= 0f && hit.distance <= maxDistance && hit.distance < hitInfo.distance)
                    hitInfo = hit;
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        /// <summary>Every collider the swept sphere touches; those it starts in at distance 0.</summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders()) {
                Bounds grown = c.bounds;
                grown.Expand(Vector3.one * radius * 2f);
                RaycastHit hit;
                if (!Cast(c, grown, origin, direction, out hit) || hit.distance > maxDistance) continue;
                if (hit.distance < 0f) {
                    hit.distance = 0f;
                    hit.point = origin;
                    hit.normal = -direction.normalized;
                }
                hits.Add(hit);
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c => {
                Bounds b = c.bounds;
                Vector3 lo = b.min, hi = b.max;
                Vector3 nearest = new Vector3(Math.Clamp(position.x, lo.x, hi.x), Math.Clamp(position.y, lo.y, hi.y), Math.Clamp(position.z, lo.z, hi.z));
                return (nearest - position).sqrMagnitude <= radius * radius;
            }).ToArray();
        }

        /// <summary>Where a ray enters a box (a negative distance when it starts inside), by the slab method.</summary>
        static bool Cast(Collider c, Bounds box, Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            direction = direction.normalized;
            hit = new RaycastHit { collider = c };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++) {
                float lo = box.min[axis], hi = box.max[axis], o = origin[axis], d = direction[axis];
                if (Math.Abs(d) < 1e-8f) {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float near = ((d > 0f ? lo : hi) - o) / d, far = ((d > 0f ? hi : lo) - o) / d;
                if (near > enter) {
                    enter = near;
                    Vector3 n = Vector3.zero;
                    n[axis] = d > 0f ? -1f : 1f;
                    hit.normal = n;
                }
                exit = Math.Min(exit, far);
            }
            if (exit < enter || exit < 0f) return false;
            hit.distance = enter;
            hit.point = origin + direction * enter;
            return true;
        }
    }
}
