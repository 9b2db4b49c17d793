/*
 * Moves this object onto a target's position every LateUpdate. The player becomes the target on
 * respawn, and the target is dropped on death or a level change.
 */
using System;
using UnityEngine;

public class FollowCamera : MonoBehaviour
{

    public Transform targetTransform;
    public bool faceForward;

    public Transform cameraTransform;

    private void OnEnable()
    {
        // Any value set in the inspector is replaced by this object's own transform.
        cameraTransform = transform;
        // Subscribed on each enable and removed in OnDisable, so a disabled camera ignores these
        // events.
        CharacterStatInteraction.OnPlayerRespawn += OnCharacterStatInteractionOnOnPlayerRespawn;
        CharacterStatInteraction.OnPlayerDeath += OnCharacterStatInteractionOnOnPlayerDeath;
        DraviDex.GameEvents.OnPlayerResurrect += GameEventsOnOnPlayerResurrect;

        LevelOperations.LevelChanging += LevelOperationsLevelChanging;
    }

    private void GameEventsOnOnPlayerResurrect(object sender, EventArgs eventArgs)
    {
        
    }

    private void LevelOperationsLevelChanging(object sender, EventArgs args)
    {
        // Cleared so the camera stops following while the level changes.
        targetTransform = null;
    }

    private void OnCharacterStatInteractionOnOnPlayerDeath(CharacterStatInteraction interaction)
    {
        targetTransform = null;
    }

    private void OnCharacterStatInteractionOnOnPlayerRespawn(CharacterStatInteraction interaction)
    {
        targetTransform = interaction.transform;
        // Direction is matched only here, once; LateUpdate copies position but not rotation.
        cameraTransform.forward = targetTransform.forward;
    }

    private void OnDisable()
    {
        CharacterStatInteraction.OnPlayerRespawn -= OnCharacterStatInteractionOnOnPlayerRespawn;
        CharacterStatInteraction.OnPlayerDeath -= OnCharacterStatInteractionOnOnPlayerDeath;
        LevelOperations.LevelChanging -= LevelOperationsLevelChanging;
        DraviDex.GameEvents.OnPlayerResurrect -= GameEventsOnOnPlayerResurrect;
    }

    private void LateUpdate()
    {
        // LateUpdate runs after all Update calls, so the target's movement this frame has already
        // been applied. With no target, the camera stays where it is.
        if (targetTransform != null)
        {
            cameraTransform.position = targetTransform.position;
        }
    }
}
