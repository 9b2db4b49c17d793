/*
 * Serializable settings that a spawner uses to choose where a spawn appears and which way it
 * faces. SpawnPosition either returns the transform's position or asks NavMeshHelper for a random
 * navmesh point within MaxDistanceFromSpawn, passing DistanceFromEdges and, when
 * BlockNavMeshUnreachableSpawnPosition is set, the PathBlockingLayer mask. SpawnRotation either
 * keeps the transform's rotation or returns a random rotation about the vertical axis only.
 */
using System;
using UnityEngine;
using BRARIMEX.Utility.NavMesh;

namespace DraviDex.Spawners
{
    [Serializable]
    public class SpawnPlacementSetup
    {
        [SerializeField]
        public bool RandomLocationOnGround;
        [SerializeField]
        public bool RandomRotation;
        [SerializeField]
        public float MaxDistanceFromSpawn = 900f;
        [SerializeField]
        public string TraversableNavMeshLayer = "Default";
        [SerializeField]
        public bool BlockNavMeshUnreachableSpawnPosition = true;
        [SerializeField]
        public string PathBlockingLayer = "PathBlock";
        [SerializeField]
        public float DistanceFromEdges = 4.0f;

        public Vector3 SpawnPosition(Transform pTransform, bool pRandomLocation)
        {
            if (pRandomLocation)
            {
                // This is the fallback: if the helper throws, the exception message is logged and
                // the spawner's own position is returned.
                Vector3 mPosition = pTransform.position;
                try
                {
                    if (BlockNavMeshUnreachableSpawnPosition)
                    {
                        // Both masks have a single bit set, 1 shifted left by the layer index; for
                        // example, navmesh layer 3 gives mask 8.
                        mPosition = NavMeshHelper.RandomPositionOnNavMesh(pTransform.position,
                            1 << (NavMesh.GetNavMeshLayerFromName(TraversableNavMeshLayer)), MaxDistanceFromSpawn,
                            DistanceFromEdges, 1 << (LayerMask.NameToLayer(PathBlockingLayer)));
                    }
                    else
                    {
                        mPosition = NavMeshHelper.RandomPositionOnNavMesh(pTransform.position,
                            1 << (NavMesh.GetNavMeshLayerFromName(TraversableNavMeshLayer)), MaxDistanceFromSpawn,
                            DistanceFromEdges);

                    }
                }
                catch (Exception mException)
                {
                    Debug.Log(mException.Message);
                }
                return mPosition;
            }
            return pTransform.position;
        }

        public Quaternion SpawnRotation(Transform pTransform, bool pRandomRotation)
        {
            Quaternion mRotation = pTransform.rotation;
            if (pRandomRotation)
            {
                Vector3 mEulers = UnityEngine.Random.rotation.eulerAngles;
                // Pitch and roll are zeroed so that spawns stay upright, and only the random yaw
                // is kept.
                mEulers = new Vector3(0, mEulers.y, 0);
                mRotation = Quaternion.Euler(mEulers);
            }
            return mRotation;
        }
    }
}
