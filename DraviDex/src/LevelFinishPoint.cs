/*
 * A trigger collider that reports FinishPointReached when a registered creature whose model type
 * is Player enters it; it ignores other colliders.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class LevelFinishPoint : MonoBehaviour
{

    private void OnTriggerEnter(Collider pCollider)
    {
        CreatureRegistryElement element = CreatureRegistry.FindByCollider(pCollider);
        if (element != null && element.Stats.characterInfo.ModelType == ModelType.Player)
        {
            LevelConclusionListener.FinishPointReached();
        }
    }
}
