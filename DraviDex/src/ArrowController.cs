/*
 * Points a hint arrow from the player to whatever a hint event names. Start subscribes to three
 * sources. Hint events aim or hide the arrow. Player model changes hide it and mark it as waiting.
 * Each newly registered player either hides or re-aims it. arrowSetup holds the arrow, its state
 * and the last target, and that shared state is what ties these handlers together. OnDestroy
 * undoes the subscriptions that Start made.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reactive.Disposables;
using DraviDex.Spawners;
using UnityEngine;
using Object = System.Object;

public class ArrowController : MonoBehaviour
{
    public ArrowSetup arrowSetup = new ArrowSetup();
    private IDisposable mGlobalDamageFeedDisposable;
    private IDisposable mCreatureAppearenceFeedDisposable;

    public HintEvents HintEvents { get; set; }

    private void Start()
    {
        mCreatureAppearenceFeedDisposable = CreatureRegistry.CreatureAppearenceFeed.Subscribe(OnCreatureAppeared);
        PlayerSpawner.ModelChanging += PlayerSpawnerOnModelChanging;
        HintEvents = HintEvents.Instance;
        HintEvents.HintEvent += HintEvent;
    }

    /// <summary>
    /// With pOnOff true, the three real target types all aim at the target's transform and None
    /// does nothing. With pOnOff false the arrow is turned off whatever the type.
    /// </summary>
    private void HintEvent(HintTargetType pHintTargetType, CharacterStatInteraction pTargetStats, bool pOnOff)
    {
        if (pOnOff)
        {
            switch (pHintTargetType)
            {
                case HintTargetType.None:
                    break;
                case HintTargetType.DefendTower:
                    ActivateArrow(pTargetStats.transform);
                    break;
                case HintTargetType.AttackBoss:
                    ActivateArrow(pTargetStats.transform);
                    break;
                case HintTargetType.DestroyDoor:
                    ActivateArrow(pTargetStats.transform);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("pHintTargetType");
            }
        }
        else
        {
            DeactivateArrow();
        }
    }

    /// <summary>
    /// Disposing the appearance subscription and removing both static event handlers stops the
    /// static sources from calling into this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        if (mGlobalDamageFeedDisposable != null)
        {
            mGlobalDamageFeedDisposable.Dispose();
        }

        if (mCreatureAppearenceFeedDisposable != null)
        {
            mCreatureAppearenceFeedDisposable.Dispose();
        }

        HintEvents.HintEvent -= HintEvent;
        PlayerSpawner.ModelChanging -= PlayerSpawnerOnModelChanging;
    }

    /// <summary>
    /// When the player model changes, the arrow is hidden and, unless its hint is off, marked as
    /// waiting, so the next registered player re-aims it at the last target.
    /// </summary>
    private void PlayerSpawnerOnModelChanging(object sender, EventArgs eventArgs)
    {
        if (arrowSetup.hintArrow != null)
        {
            if (arrowSetup.hintArrowState != ArrowSetup.HintArrowState.Off)
            {
                arrowSetup.hintArrowState = ArrowSetup.HintArrowState.WaitingForTarget;
            }
            arrowSetup.hintArrow.DeactivateArrow();
        }
    }

    private IEnumerator TimedDisable(float pActiveTime)
    {
        yield return new WaitForSeconds(pActiveTime);
        arrowSetup.hintArrow.DeactivateArrow();
    }

    /// <summary>
    /// Reacts only to Player-role creatures. An Activated arrow is hidden. A WaitingForTarget arrow
    /// is re-aimed from the new player's transform to lastTarget. An Off arrow is left alone.
    /// </summary>
    private void OnCreatureAppeared(CreatureRegistryElement creatureRegistryElement)
    {
        if (arrowSetup.hintArrow == null)
        {
            Debug.Log("No HintArrow set");
            return;
        }

        if (creatureRegistryElement.Stats.characterInfo.CreatureRole == CreatureRole.Player)
        {
            switch (arrowSetup.hintArrowState)
            {
                case ArrowSetup.HintArrowState.Off:
                    break;
                case ArrowSetup.HintArrowState.Activated:
                    arrowSetup.hintArrow.DeactivateArrow();
                    break;
                case ArrowSetup.HintArrowState.WaitingForTarget:
                    arrowSetup.hintArrow.ActivateArrow(creatureRegistryElement.GameObject.transform, arrowSetup.lastTarget);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    // ReSharper disable once InconsistentNaming
    private void ActivateArrow(Transform pPointTarget)
    {
        CreatureRegistryElement mArrowTargetPlayer = CreatureRegistry.FindByRole(CreatureRole.Player).FirstOrDefault();
        if (mArrowTargetPlayer != null)
        {
            arrowSetup.hintArrow.ActivateArrow(mArrowTargetPlayer.GameObject.transform, pPointTarget);
            arrowSetup.lastTarget = pPointTarget;
            arrowSetup.hintArrowState = ArrowSetup.HintArrowState.Activated;
        }
    }

    /// <summary>
    /// Setting Off before hiding means a later model change leaves the state Off rather than
    /// marking it as waiting.
    /// </summary>
    private void DeactivateArrow()
    {
        arrowSetup.hintArrowState = ArrowSetup.HintArrowState.Off;
        arrowSetup.hintArrow.DeactivateArrow();
    }
}
