// Stand-in for the Unity engine (UnityEngine): colliders, rigidbodies and Physics queries, computed from the live colliders' axis-aligned bounds; no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Raycasts take the enabled colliders on active objects in the layer mask from
    /// FindObjectsOfType, intersect the ray with each world bounds box, and build a hit from the
    /// entry distance; Rigidbody only moves by its velocity.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Collider : Component
    {
        bool mEnabled = true;
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        internal override bool IsEnabled { get { return mEnabled; } }
        public bool isTrigger { get; set; }

        // The collider's box in its own space; a plain Collider is a point at its transform.
        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.zero); } }

        // World axis-aligned bounds of the local box under the transform's position, rotation and scale.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                Transform t = transform;
                Vector3 e = Vector3.Scale(local.extents, t.lossyScale);
                Quaternion r = t.rotation;
                Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
                Vector3 world = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(t.TransformPoint(local.center), world * 2f);
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;
        /// <summary>
        /// Axis of the capsule: 0 x, 1 y, 2 z.
        /// </summary>
        public int direction = 1;
        internal override Bounds LocalBox
        {
            get
            {
                Vector3 size = new Vector3(radius, radius, radius) * 2f;
                size[direction] = Math.Max(height, radius * 2f);
                return new Bounds(center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        internal override Bounds LocalBox { get { return sharedMesh != null ? sharedMesh.bounds : base.LocalBox; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        bool mUseGravity = true;
        public bool useGravity { get { return mUseGravity; } set { mUseGravity = value; } }
        public bool freezeRotation { get; set; }
        float mMass = 1f;
        public float mass { get { return mMass; } set { mMass = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        // Forces change the velocity at once (the force acting over one step of Time.deltaTime).
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                // Unity scales Force and Acceleration by Time.fixedDeltaTime, as it applies them
                // in the physics step; this stub uses Time.deltaTime of whatever loop calls it.
                case ForceMode.Force: velocity += force * Time.deltaTime / mass; break;
                case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        // No simulation: a non-kinematic body moves by its velocity each frame, with no gravity or contacts.
        void FixedUpdate()
        {
            if (!isKinematic && velocity != Vector3.zero) transform.position += velocity * Time.deltaTime;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        /// <summary>
        /// Unity returns the GameObject of the hit rigidbody when there is one and the collider's
        /// otherwise; this stub always uses the collider's.
        /// </summary>
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider> Live(int layerMask)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
            }
        }

        internal static RaycastHit MakeHit(Collider c, Ray ray, float d)
        {
            Bounds b = c.bounds;
            Vector3 p = ray.GetPoint(d), n = Vector3.zero, rel = p - b.center;
            // Normal of the box face the point lies on (the axis where it is farthest out); back along the ray when inside.
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float e = b.extents[i] <= 0f ? Math.Abs(rel[i]) : Math.Abs(rel[i]) / b.extents[i];
                if (e > best) { best = e; n = Vector3.zero; n[i] = rel[i] >= 0f ? 1f : -1f; }
            }
            if (d == 0f) n = -ray.direction;
            return new RaycastHit { point = p, normal = n, distance = d, collider = c };
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return hits.ToArray();
            foreach (Collider c in Live(layerMask))
            {
                float d;
                // As in Unity, a collider the ray starts inside is not hit.
                if (c.bounds.IntersectRay(ray, out d) && d <= distance && !c.bounds.Contains(ray.origin)) hits.Add(MakeHit(c, ray, d));
            }
            // Unity gives RaycastAll hits in no set order; this stub sorts them nearest first, so
            // code that relies on the order can behave differently in Unity.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return RaycastAll(new Ray(origin, direction), distance, layerMask); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask); }
    }
}
