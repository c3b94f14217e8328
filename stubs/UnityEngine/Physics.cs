// Stand-in for the Unity engine's physics (Unity engine API, not available here): colliders as world
// boxes, raycasts against them (nearest first), layer masks, and a CharacterController that lands on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A plain Collider (as RequireComponent adds it) is a unit box at its transform.
    public class Collider : Component
    {
        [SerializeField] bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
        // The world axis-aligned box of the shape under the transform.
        public Bounds bounds { get { return Renderer.ToWorld(BoundsMatrix, LocalBounds); } }
        internal virtual Matrix4x4 BoundsMatrix { get { return transform.localToWorldMatrix; } }

        // A hit of this collider's box alone, within maxDistance.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Bounds b = bounds;
            if (!b.IntersectRay(ray, out float d) || d < 0f || d > maxDistance) return false;
            Vector3 p = ray.GetPoint(d);
            hitInfo = new RaycastHit { m_collider = this, point = p, distance = d, normal = Physics.FaceNormal(b, p) };
            return true;
        }

        // The enabled colliders of active objects.
        internal static IEnumerable<Collider> Live()
        {
            foreach (GameObject go in Scene.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Collider c in go.GetComponents<Collider>()) if (c.m_enabled) yield return c;
            }
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_center, m_size = Vector3.one;
        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public Vector3 size { get { return m_size; } set { m_size = value; } }
        internal override Bounds LocalBounds { get { return new Bounds(m_center, m_size); } }
    }

    public struct RaycastHit
    {
        internal Collider m_collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_collider; } }
        public Transform transform { get { return m_collider == null ? null : m_collider.transform; } }
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        // The nearest hit of the enabled colliders on active objects whose layer is in layerMask,
        // within maxDistance; a ray starting inside a box does not hit that box.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Collider.Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!c.Raycast(ray, out RaycastHit hit, maxDistance) || (found && hit.distance >= hitInfo.distance)) continue;
                hitInfo = hit;
                found = true;
            }
            return found;
        }

        // The outward normal of the box face nearest to a point on its surface.
        internal static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 mn = b.min, mx = b.max, n = Vector3.zero;
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float toMin = Math.Abs(p[i] - mn[i]), toMax = Math.Abs(mx[i] - p[i]);
                if (toMin < best) { best = toMin; n = Vector3.zero; n[i] = -1f; }
                if (toMax < best) { best = toMax; n = Vector3.zero; n[i] = 1f; }
            }
            return n;
        }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

    // A capsule (height, radius, center) that moves its transform. Plain rule: a downward move stops
    // on the top of the highest other collider box under its footprint that it would pass through.
    public class CharacterController : Collider
    {
        [SerializeField] float m_height = 2f, m_radius = 0.5f;
        [SerializeField] Vector3 m_center;
        public float height { get { return m_height; } set { m_height = value; } }
        public float radius { get { return m_radius; } set { m_radius = value; } }
        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        internal override Bounds LocalBounds { get { return new Bounds(m_center, new Vector3(m_radius * 2f, Mathf.Max(m_height, m_radius * 2f), m_radius * 2f)); } }
        // The capsule stays upright whatever the transform's rotation, as Unity's does.
        internal override Matrix4x4 BoundsMatrix { get { return Matrix4x4.TRS(transform.position, Quaternion.identity, transform.lossyScale); } }

        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            if (motion.y < 0f)
            {
                Bounds self = bounds;
                float bottom = self.min.y, lowest = bottom + motion.y, floor = float.NegativeInfinity;
                Vector3 fmn = self.min + new Vector3(motion.x, 0f, motion.z), fmx = self.max + new Vector3(motion.x, 0f, motion.z);
                foreach (Collider c in Live())
                {
                    if (c == this) continue;
                    Bounds b = c.bounds;
                    if (b.min.x > fmx.x || b.max.x < fmn.x || b.min.z > fmx.z || b.max.z < fmn.z) continue;
                    float top = b.max.y;
                    if (top <= bottom + 1e-4f && top >= lowest && top > floor) floor = top;
                }
                if (!float.IsNegativeInfinity(floor)) { motion.y = Mathf.Min(0f, floor - bottom); flags |= CollisionFlags.Below; }
            }
            transform.position += motion;
            collisionFlags = flags;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            return flags;
        }
    }
}
