// Plain stand-in for the Unity engine: Collider, BoxCollider, Bounds, Ray, RaycastHit, LayerMask, Physics.
// Raycasts test the enabled BoxColliders on active objects (oriented boxes: the transform's position,
// rotation and lossyScale, the collider's center and size), honour the layer mask (the object's layer),
// ignore boxes the ray starts inside, and report hits nearest first. Other colliders are never hit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // Ray (unit direction) against the box; distance along the ray to the entry point.
        internal bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            var t = transform;
            Quaternion inv = Quaternion.Inverse(t.rotation);
            Vector3 s = t.lossyScale;
            if (s.x == 0f || s.y == 0f || s.z == 0f)
            {   // a flat object: treat that axis as scale 1 of a zero-thick box
                s = new Vector3(s.x == 0f ? 1f : s.x, s.y == 0f ? 1f : s.y, s.z == 0f ? 1f : s.z);
            }
            Vector3 o = inv * (origin - t.position), d = inv * dir;
            o = new Vector3(o.x / s.x, o.y / s.y, o.z / s.z);
            d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            Vector3 half = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f, lo = center - half, hi = center + half;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i];
                if (Mathf.Abs(di) < 1e-12f)
                {
                    if (oi < lo[i] || oi > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - oi) / di, t2 = (hi[i] - oi) / di, sg = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sg = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;   // parallel inside, or the ray starts inside the box
            distance = tmin;
            Vector3 n = Vector3.zero; n[axis] = sign;
            normal = (t.rotation * new Vector3(n.x / s.x, n.y / s.y, n.z / s.z)).normalized;
            return true;
        }
    }

    public struct Ray
    {
        Vector3 mOrigin, mDirection;
        public Ray(Vector3 origin, Vector3 direction) { mOrigin = origin; mDirection = direction.normalized; }
        public Vector3 origin { get => mOrigin; set => mOrigin = value; }
        public Vector3 direction { get => mDirection; set => mDirection = value.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>
    /// Only the int-to-LayerMask conversion exists here; Unity's LayerMask also converts implicitly
    /// back to int and has helpers such as NameToLayer.
    /// </summary>
    public struct LayerMask
    {
        int mMask;
        public int value { get => mMask; set => mMask = value; }
        public static implicit operator LayerMask(int intVal) => new LayerMask { mMask = intVal };
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits.ToArray();
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                if (box.Intersect(origin, dir, out float dist, out Vector3 normal) && dist <= maxDistance)
                    hits.Add(new RaycastHit { point = origin + dir * dist, normal = normal, distance = dist, collider = box });
            }
            // Hits are sorted nearest first here, so callers may rely on that order; Unity's
            // RaycastAll returns its hits in no guaranteed order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask);
    }
}
