// Stand-in for the Unity engine: colliders, CharacterController and Physics queries (part of stubs/UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    // No simulation runs. A collider is the world-space axis-aligned box around its shape, which is what
    // Physics.Raycast and the trigger messages test against.
    public class Collider : Component
    {
        internal static readonly List<Collider> s_All = new List<Collider>();

        public Collider() { s_All.Add(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The shape's box in the collider's own space.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }

        internal bool Overlaps(Collider other)
        {
            WorldBox(out float[] min, out float[] max);
            other.WorldBox(out float[] omin, out float[] omax);
            for (int a = 0; a < 3; a++)
                if (max[a] < omin[a] || omax[a] < min[a]) return false;
            return true;
        }

        internal void WorldBox(out float[] min, out float[] max)
        {
            LocalBox(out Vector3 c, out Vector3 s);
            min = new[] { float.MaxValue, float.MaxValue, float.MaxValue };
            max = new[] { float.MinValue, float.MinValue, float.MinValue };
            Transform t = transform;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(c.x + s.x * ((i & 1) == 0 ? -0.5f : 0.5f),
                    c.y + s.y * ((i & 2) == 0 ? -0.5f : 0.5f), c.z + s.z * ((i & 4) == 0 ? -0.5f : 0.5f));
                Vector3 w = t.TransformPoint(corner);
                float[] p = { w.x, w.y, w.z };
                for (int a = 0; a < 3; a++) { min[a] = Math.Min(min[a], p[a]); max[a] = Math.Max(max[a], p[a]); }
            }
        }

        // Distance along the (unit) direction to where the ray enters the box. As in Unity, a ray that
        // starts inside the collider does not hit it.
        internal bool RayHit(Vector3 origin, Vector3 dir, float maxDistance, out float distance)
        {
            distance = 0f;
            WorldBox(out float[] min, out float[] max);
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int a = 0; a < 3; a++)
            {
                if (MathF.Abs(d[a]) < 1e-9f)
                {
                    if (o[a] < min[a] || o[a] > max[a]) return false;
                    continue;
                }
                float t1 = (min[a] - o[a]) / d[a], t2 = (max[a] - o[a]) / d[a];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < 0f || near > maxDistance) return false;
            distance = near;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        // Not called by the game; set by scene and prefab data so that raycasts see the right box.
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// The box is always centred on the object, since this stub has no center offset, unlike
        /// Unity's SphereCollider.
        /// </summary>
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = Vector3.zero; s = Vector3.one * (2f * radius); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;   // 0 = x, 1 = y, 2 = z

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = CapsuleBox(radius, height, direction);
        }

        internal static Vector3 CapsuleBox(float radius, float height, int direction)
        {
            float across = 2f * radius, along = Math.Max(height, across);
            return new Vector3(direction == 0 ? along : across, direction == 1 ? along : across, direction == 2 ? along : across);
        }
    }

    // A vertical capsule. Move goes up/down, then across; a solid collider (not another racer's) that the move
    // across runs into (above the step offset) stops that part and gets OnControllerColliderHit sent to this object, as Unity does.
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public float stepOffset { get; set; } = 0.3f;
        public CollisionFlags collisionFlags { get; internal set; }

        public CollisionFlags Move(Vector3 motion)
        {
            Transform t = transform;
            // Vertical motion is never blocked and never sets Below or Above, whereas Unity's
            // controller stops on the ground and reports Below.
            t.position += new Vector3(0, motion.y, 0);
            var before = new HashSet<Collider>(Solids());
            t.position += new Vector3(motion.x, 0, motion.z);
            collisionFlags = CollisionFlags.None;
            foreach (Collider c in Solids())
            {
                c.WorldBox(out float[] min, out float[] max);
                WorldBox(out float[] own, out _);
                if (before.Contains(c) || max[1] <= own[1] + stepOffset) continue;
                t.position -= new Vector3(motion.x, 0, motion.z);
                collisionFlags = CollisionFlags.Sides;
                Vector3 p = t.TransformPoint(center);
                var hit = new ControllerColliderHit { controller = this, collider = c, point = new Vector3(
                    Math.Clamp(p.x, min[0], max[0]), Math.Clamp(p.y, min[1], max[1]), Math.Clamp(p.z, min[2], max[2])) };
                Messages.Send(gameObject, "OnControllerColliderHit", hit, true, SendMessageOptions.DontRequireReceiver);
                break;
            }
            return collisionFlags;
        }

        IEnumerable<Collider> Solids()
        {
            foreach (Collider c in s_All.ToArray())
                if (!c.isTrigger && c.enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy && c.GetComponentInParent<CharacterController>() == null
                    && !Physics.Ignored(gameObject.layer, c.gameObject.layer) && Overlaps(c))
                    yield return c;
        }

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = CapsuleCollider.CapsuleBox(radius, height, 1);
        }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    // For Component's legacy `rigidbody` property; the game sets nothing on it.
    public class Rigidbody : Component { }

    public struct RaycastHit
    {
        /// <summary>
        /// Only the distance is kept, while Unity's RaycastHit also gives the point, the normal and
        /// the collider hit.
        /// </summary>
        public float distance { get; internal set; }
    }

    public class Physics
    {
        static readonly bool[] ignored = new bool[32 * 32];
        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        // After each fixed step: a CharacterController (the only thing here that moves by itself), or a solid collider
        // carried under one (the racer's model), or a trigger with a Rigidbody carried under one (the racer's head),
        // whose box comes to overlap a trigger's box outside its own racer gets OnTriggerEnter, and so does the
        // trigger's object; OnTriggerExit when they part.
        internal static void ProcessTriggers()
        {
            Collider.s_All.RemoveAll(c => c.m_Destroyed);
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider mover in Collider.s_All)
            {
                CharacterController cc = mover as CharacterController ?? (mover.isTrigger && mover.GetComponent<Rigidbody>() == null ? null : mover.GetComponentInParent<CharacterController>());
                if (cc == null || !Live(mover)) continue;
                foreach (Collider t in Collider.s_All)
                    if (t.isTrigger && t != mover && Live(t) && !Under(t.transform, cc.transform)
                        && !ignored[mover.gameObject.layer * 32 + t.gameObject.layer] && mover.Overlaps(t))
                        now.Add((mover, t));
            }
            var before = s_Touching;
            s_Touching = now;
            foreach (var p in now)
                if (!before.Contains(p)) Touch(p, "OnTriggerEnter");
            foreach (var p in before)
                if (!now.Contains(p) && !p.Item1.m_Destroyed && !p.Item2.m_Destroyed) Touch(p, "OnTriggerExit");
        }

        internal static bool Ignored(int a, int b) => ignored[a * 32 + b];

        static bool Live(Collider c) => c.enabled && c.gameObject.activeInHierarchy;

        static bool Under(Transform t, Transform root)
        {
            for (; !(t is null); t = t.parent)
                if (t == root) return true;
            return false;
        }

        static void Touch((Collider mover, Collider trigger) p, string message)
        {
            Messages.Send(p.trigger.gameObject, message, p.mover, true, SendMessageOptions.DontRequireReceiver);
            if (!p.mover.m_Destroyed && !p.trigger.m_Destroyed)
                Messages.Send(p.mover.gameObject, message, p.trigger, true, SendMessageOptions.DontRequireReceiver);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2) => IgnoreLayerCollision(layer1, layer2, true);

        // Kept as the layer collision matrix; no simulation reads it.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                Debug.LogError("IgnoreLayerCollision: layer numbers must be between 0 and 31");
                return;
            }
            ignored[layer1 * 32 + layer2] = ignored[layer2 * 32 + layer1] = ignore;
        }

        // The nearest enabled collider (triggers included, as Unity's default) on an active object whose
        // layer is in layerMask.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            bool any = false;
            float best = maxDistance;
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.RayHit(origin, dir, best, out float d))
                {
                    best = d;
                    hitInfo = new RaycastHit { distance = d };
                    any = true;
                }
            }
            return any;
        }
    }
}
