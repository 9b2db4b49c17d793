/*
 * Holds the prefab that a spawner creates. On Awake it registers that prefab with the resource
 * manager as a character model under the prefab's name.
 */
using UnityEngine;

namespace DraviDex.Spawners
{
    public class FixedObjectSpawner : SubscribedSpawner
    {
        public GameObject SpawnObject;

        public override void Awake()
        {
            base.Awake();
            StaticResourceManager.ResourceManager.AddResource(ResourceType.CharacterModels, SpawnObject.name, SpawnObject);
        }
    }
}
