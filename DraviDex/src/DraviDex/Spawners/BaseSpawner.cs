/*
 * Spawns characters through the shared resource manager, either by model name or by prefab, at
 * this spawner's transform or at a given position and rotation. A null name or prefab returns null
 * without calling the manager.
 */
using UnityEngine;

namespace DraviDex.Spawners
{
    public class BaseSpawner : MonoBehaviour
    {
        public GameObject Spawn(string pGameObjectName)
        {
            // The name is passed lowercased, so "DraviDex" is looked up as "dravidex".
            return pGameObjectName == null ? null : StaticResourceManager.ResourceManager.SpawnCharacter(pGameObjectName.ToLower(), transform.position, transform.rotation);
        }

        public GameObject Spawn(GameObject pGameObject, Vector3 pPosition, Quaternion pRotation)
        {
            return pGameObject == null ? null : StaticResourceManager.ResourceManager.SpawnCharacter(pGameObject, pPosition, pRotation);
        }

        public GameObject Spawn(GameObject pGameObject)
        {
            return pGameObject == null ? null : StaticResourceManager.ResourceManager.SpawnCharacter(pGameObject, transform.position, transform.rotation);
        }
    }
}
