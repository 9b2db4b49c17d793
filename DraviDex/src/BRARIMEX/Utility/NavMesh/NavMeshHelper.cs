/*
 * Picks random points on a navigation mesh and tests whether they can be reached or seen from a
 * start position. The random pickers draw a triangle from the list held by the scene's
 * NavMeshTriangles.Instance and take a uniform point inside it. They repeat until the point passes
 * that overload's tests: a complete path, a path length below a limit computed by PathLength, a
 * distance from the nearest mesh edge, or a clear raycast along each path segment. The scene must
 * hold a NavMeshTriangles component whose Awake has run, or the pickers throw before sampling.
 */
using UnityEngine;

namespace BRARIMEX.Utility.NavMesh
{
    public static class NavMeshHelper
    {
        /// <summary>
        /// Whole length of path
        /// </summary>
        
        public static float PathLength(this NavMeshPath pPath, Vector3 pSource)
        {
            // Starts with the gap from pSource to the first corner, so the path needs at least one
            // corner. Example: source (0,0,0) with corners (3,4,0) and (3,4,12) gives 5, then 5 +
            // 12 = 17.
            float lengthSoFar = Vector3.Magnitude(pSource - pPath.corners[0]);
 
            if ((pPath.corners.Length > 1))
            {
                // Adds each segment between consecutive corners; with a single corner the result
                // is only the source gap.
                for (int i = 1; i < pPath.corners.Length; ++i)
                {
                    lengthSoFar += Vector3.Magnitude(pPath.corners[i - 1] - pPath.corners[i]);
                }
            }
 
            return lengthSoFar;
        }

        /// <summary>
        /// Returns a point with a complete path from pFrom shorter than pMaxDistance that lies at
        /// least pMinDistanceFromEdge from the nearest mesh edge; the path test runs before the
        /// edge distance is read.
        /// </summary>
        public static Vector3 RandomPositionOnNavMesh(Vector3 pFrom, int pNavMeshLayerMask, float pMaxDistance, float pMinDistanceFromEdge)
        {
            if(NavMeshTriangles.Instance == null)
            {
                throw new System.NullReferenceException(typeof(NavMeshTriangles).Name + " component is not present on scene. It has to be added and filled in editor mode.");
            }
            
            Triangle randomTriangle = new Triangle();
            Vector3 randomPosition = Vector3.zero;
            NavMeshHit hit = new NavMeshHit();
            do
            {
                randomTriangle = NavMeshTriangles.Instance.Triangles.GetRandom();
                randomPosition = randomTriangle.RandomPointOnTriangle;
                // Only hit.distance is read afterwards; the call's return value is ignored.
                UnityEngine.NavMesh.FindClosestEdge(randomPosition, out hit, pNavMeshLayerMask);
            } while (!IsDestinationReachable(pFrom, randomPosition, pNavMeshLayerMask, pMaxDistance) || hit.distance < pMinDistanceFromEdge);

            return randomPosition;
        }

        /// <summary>
        /// Same as the overload above plus a line-of-sight test along the path against
        /// pBlockingLayerBitmask. The conditions short-circuit in the order edge distance,
        /// reachability, visibility, so path calculations and raycasts only run for points that
        /// passed the earlier tests.
        /// </summary>
        public static Vector3 RandomPositionOnNavMesh(Vector3 pFrom, int pNavMeshLayerMask, float pMaxDistance, float pMinDistanceFromEdge, int pBlockingLayerBitmask)
        {
            if(NavMeshTriangles.Instance == null)
            {
                throw new System.NullReferenceException(typeof(NavMeshTriangles).Name + " component is not present on scene. It has to be added and filled in editor mode.");
            }
            
            Triangle randomTriangle = new Triangle();
            Vector3 randomPosition = Vector3.zero;
            NavMeshHit hit = new NavMeshHit();
            do
            {
                randomTriangle = NavMeshTriangles.Instance.Triangles.GetRandom();
                randomPosition = randomTriangle.RandomPointOnTriangle;
                UnityEngine.NavMesh.FindClosestEdge(randomPosition, out hit, pNavMeshLayerMask);
            } while (hit.distance < pMinDistanceFromEdge || !IsDestinationReachable(pFrom, randomPosition, pNavMeshLayerMask, pMaxDistance) || !IsTargetNavMeshVisible(pFrom, randomPosition, pNavMeshLayerMask, pBlockingLayerBitmask));

            return randomPosition;
        }

        /// <summary>
        /// Each triangle has an equal chance; Random.Range with int bounds excludes the upper
        /// bound, so indices run from 0 to Count - 1. An empty list logs and returns null.
        /// </summary>
        public static Triangle RandomTriangleOfNavMesh()
        {
            if(NavMeshTriangles.Instance == null)
            {
                throw new System.NullReferenceException(typeof(NavMeshTriangles).Name + " component is not present on scene. It has to be added and filled in editor mode.");
            }
            
            if (NavMeshTriangles.Instance.Triangles.Count > 0)
            {
                return NavMeshTriangles.Instance.Triangles[Random.Range(0, NavMeshTriangles.Instance.Triangles.Count)];
            }
            else
            {
                Debug.Log("No triangles found on navmesh of " + Application.loadedLevelName);
                return null;
            }
        }

        public static bool IsDestinationReachable(Vector3 pFrom, Vector3 pTo, string pNavMeshLayer)
        {
            // An unknown name gives -1, and the mask then becomes -1 with every bit set, so all
            // layers are allowed; a layer index of 3, for example, gives mask 1 << 3 = 8.
            int navMeshLayerIndex = UnityEngine.NavMesh.GetNavMeshLayerFromName(pNavMeshLayer);
            int navMeshLayerMask;
            if(navMeshLayerIndex == -1)
            {
                navMeshLayerMask = -1;
            }
            else
            {
                navMeshLayerMask = 1 << navMeshLayerIndex;
            }
            NavMeshPath path = new NavMeshPath();
            // CalculatePath can succeed with a partial path, so the status check is what rejects
            // destinations the path only approaches.
            return UnityEngine.NavMesh.CalculatePath(pFrom, pTo, navMeshLayerMask, path) && path.status == NavMeshPathStatus.PathComplete;
        }

        /// <summary>
        /// Counts as reachable only when a complete path exists and its corner length is strictly
        /// below pMaxDistance; a path exactly pMaxDistance long is rejected.
        /// </summary>
        public static bool IsDestinationReachable(Vector3 pFrom, Vector3 pTo, int pLayerBitMask, float pMaxDistance)
        {
            NavMeshPath path = new NavMeshPath();
 
            if (UnityEngine.NavMesh.CalculatePath(pFrom, pTo, pLayerBitMask, path) && path.status == NavMeshPathStatus.PathComplete)
            {
                float totalLength = path.PathLength(pFrom);

                return totalLength < pMaxDistance;
            }

            return false;
        }

        /// <summary>
        /// The path's straight segments must be free of colliders on the pBlockLayer mask, not a
        /// direct line from source to target; a missing or incomplete path counts as not visible.
        /// </summary>
        public static bool IsTargetNavMeshVisible(Vector3 pSource, Vector3 pTarget, int pWalkableNavMeshLayer, int pBlockLayer)
        {
            NavMeshPath path = new NavMeshPath();
            if (UnityEngine.NavMesh.CalculatePath(pSource, pTarget, pWalkableNavMeshLayer, path) == false)
            { // no possible navMesh path
                return false;
            }

            if(path.status != NavMeshPathStatus.PathComplete)
            {
                return false;
            }

            for (int i = 0; i < path.corners.Length; i++)
            {
                // A path with n corners has n - 1 segments, so the last corner starts none and a
                // single-corner path passes without raycasts.
                if (i + 1 < path.corners.Length)
                {
                    Vector3 lineStart = path.corners[i];
                    Vector3 lineEnd = path.corners[i + 1];

                    // Shows each tested segment in red for two seconds in the Scene view.
                    Debug.DrawLine(lineStart, lineEnd, Color.red, 2f);

                    RaycastHit[] hits = new RaycastHit[0];
                    // Casts from each corner toward the next for exactly the segment length, so
                    // colliders past the next corner are not counted.
                    hits = Physics.RaycastAll(lineStart, lineEnd - lineStart, Vector3.Magnitude(lineEnd - lineStart), pBlockLayer);

                    if (hits.Length > 0)
                    { //path between points is blocked by something
                        return false;
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Only a complete path on the named layer is required; no distance, edge or visibility
        /// limit applies.
        /// </summary>
        public static Vector3 RandomPositionOnNavMesh(Vector3 pFrom, string pNavMeshLayer)
        {
            if(NavMeshTriangles.Instance == null)
            {
                throw new System.NullReferenceException(typeof(NavMeshTriangles).Name + " component is not present on scene. It has to be added and filled in editor mode.");
            }
            
            Triangle randomTriangle = new Triangle();
            Vector3 randomPosition = Vector3.zero;
            do
            {
                randomTriangle = NavMeshTriangles.Instance.Triangles.GetRandom();
                randomPosition = randomTriangle.RandomPointOnTriangle;
            } while (!IsDestinationReachable(pFrom, randomPosition, pNavMeshLayer));

            return randomPosition;
        }

        /// <summary>
        /// Requires a complete path on the pNavMeshLayer mask shorter than pMaxDistance, with no
        /// edge or visibility test.
        /// </summary>
        public static Vector3 RandomPositionOnNavMesh(Vector3 pFrom, int pNavMeshLayer, float pMaxDistance)
        {
            if(NavMeshTriangles.Instance == null)
            {
                throw new System.NullReferenceException(typeof(NavMeshTriangles).Name + " component is not present on scene. It has to be added and filled in editor mode.");
            }
            
            Triangle randomTriangle = new Triangle();
            Vector3 randomPosition = Vector3.zero;
            do
            {
                randomTriangle = NavMeshTriangles.Instance.Triangles.GetRandom();
                randomPosition = randomTriangle.RandomPointOnTriangle;
            } while (!IsDestinationReachable(pFrom, randomPosition, pNavMeshLayer, pMaxDistance));

            return randomPosition;
        }
    }
}
