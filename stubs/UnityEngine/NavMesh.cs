// Stand-in for the Unity engine (UnityEngine): navigation with no baked mesh; the whole world is walkable, paths are straight lines and agents walk them at their speed.
using System;

namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }

    public class NavMeshPath
    {
        internal Vector3[] mCorners = new Vector3[0];
        public NavMeshPath() { status = NavMeshPathStatus.PathInvalid; }
        public Vector3[] corners { get { return (Vector3[])mCorners.Clone(); } }
        public NavMeshPathStatus status { get; internal set; }
        public void ClearCorners() { mCorners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        // Unity's built-in navigation layers.
        static readonly string[] layers = { "Default", "Not Walkable", "Jump" };

        public static int GetNavMeshLayerFromName(string layerName) { return Array.IndexOf(layers, layerName); }

        // A straight path from source to target; with no walkable layer in the mask there is no path.
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
        {
            if ((passableMask & 1) == 0)
            {
                path.ClearCorners();
                return false;
            }
            path.mCorners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        // The walkable area has no border, so no edge is ever found: the hit lies at the position, infinitely far from any edge.
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int passableMask)
        {
            hit = new NavMeshHit { position = sourcePosition, distance = float.PositiveInfinity, hit = false };
            return false;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 mDestination;
        bool mStopped;
        readonly NavMeshPath mPath = new NavMeshPath();
        float mSpeed = 3.5f;
        public float speed { get { return mSpeed; } set { mSpeed = value; } }
        float mAngularSpeed = 120f;
        public float angularSpeed { get { return mAngularSpeed; } set { mAngularSpeed = value; } }
        public float stoppingDistance { get; set; }
        bool mUpdatePosition = true;
        public bool updatePosition { get { return mUpdatePosition; } set { mUpdatePosition = value; } }
        bool mUpdateRotation = true;
        public bool updateRotation { get { return mUpdateRotation; } set { mUpdateRotation = value; } }
        public Vector3 velocity { get; private set; }
        public bool hasPath { get { return mPath.status == NavMeshPathStatus.PathComplete; } }

        // Plans the straight path from here and (re)starts walking it.
        public bool SetDestination(Vector3 target)
        {
            mDestination = target;
            mStopped = false;
            return NavMesh.CalculatePath(transform.position, target, -1, mPath);
        }
        public void Stop() { mStopped = true; velocity = Vector3.zero; }

        // Walks straight toward the destination at speed until within stoppingDistance, turning toward its motion.
        void Update()
        {
            velocity = Vector3.zero;
            if (mStopped || !hasPath) return;
            Vector3 to = mDestination - transform.position;
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1e-4f) return;
            float dt = Time.deltaTime;
            Vector3 step = to / dist * Math.Min(speed * dt, dist);
            if (dt > 0f) velocity = step / dt;
            if (updatePosition) transform.position += step;
            Vector3 flat = new Vector3(step.x, 0f, step.z);
            if (updateRotation && flat.sqrMagnitude > 1e-10f)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
            }
        }
    }
}
