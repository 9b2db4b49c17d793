/*
 * Stores a navigation mesh as a serialized list of triangles on a scene component and samples
 * uniform random points from them. NavMeshTriangles publishes itself through the static Instance
 * in Awake so static helpers can reach the list, and clears it in OnDestroy. Triangle holds three
 * vertices and computes a new random point inside them each time RandomPointOnTriangle is read.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BRARIMEX.Utility.NavMesh
{
    [System.Serializable]
    public class NavMeshTriangles : MonoBehaviour
    {
        [SerializeField]
        public List<Triangle> mTriangles;

        /// <summary>
        /// Holds whichever component ran Awake last; null until one has.
        /// </summary>
        public static NavMeshTriangles Instance;

        public bool FillTriangles;

        public List<Triangle> Triangles
        {
            get
            {
                // Throws instead of returning null, so callers fail at once on a component whose
                // list was never filled.
                if (mTriangles == null)
                {
                    throw new System.NullReferenceException("NavMesh triangles are not saved " + typeof(NavMeshTriangles).Name + " component");
                }

                return mTriangles;
            }
            set { mTriangles = value; }
        }

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Clears the static reference when it is this one, so helpers throw instead of using a
        /// destroyed component but keep a newer one.
        /// </summary>
        void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

    }

    [System.Serializable]
    public class Triangle
    {
        [SerializeField]
        private Vector3 mA;
        [SerializeField]
        private Vector3 mB;
        [SerializeField]
        private Vector3 mC;

        public Triangle(Vector3 pA, Vector3 pB, Vector3 pC)
        {
            A = pA;
            B = pB;
            C = pC;
        }

        /// <summary>
        /// Leaves all three vertices at Vector3.zero; because the setters are private, only the
        /// other constructor or serialization can set them.
        /// </summary>
        public Triangle()
        {
        }

        public Vector3 A
        {
            get { return mA; }
            private set { mA = value; }
        }

        public Vector3 B
        {
            get { return mB; }
            private set { mB = value; }
        }

        public Vector3 C
        {
            get { return mC; }
            private set { mC = value; }
        }

        public Vector3 RandomPointOnTriangle
        {
            get
            {
                // s and t weight A and B, and n weights C. Reflecting both when s + t exceeds 1
                // keeps the point inside and the distribution uniform over the area: s 0.7 and t
                // 0.6 become 0.3 and 0.4, giving n 0.3.
                float s = Random.value;
                float t = Random.value;
                if (s + t > 1.0f)
                { // point is outside triangle, mirror it back to triangle
                    s = 1.0f - s;
                    t = 1.0f - t;
                }
                float n = 1.0f - s - t;
                return new Vector3(A.x * s + B.x * t + C.x * n, A.y * s + B.y * t + C.y * n, A.z * s + B.z * t + C.z * n);
            }
        }
    }
}
