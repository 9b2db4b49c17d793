/*
 * Runs an enemy NPC's behavior tree and supplies its action callbacks. FirstRun builds the tree
 * and links the end of the init animation to mInitPlayed. SecondRun picks a random target logic
 * for the level and starts a coroutine that, once a weapon is equipped, ticks the tree every 0.1
 * seconds. The callbacks share state: the chosen targeting delegate sets npcTargeting's target,
 * the move action hands that target to npcMovement, and the attack and delay actions trigger the
 * attack and pause movement.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Behave.Runtime;

/// <summary>
/// Relations: Targeting - Movement - Animation - Agent
/// </summary>
[RequireEditor(typeof(NPCBehavior))]
public class NPCBehavior : BaseComponent, Behave.Runtime.IAgent
{

    private Behave.Runtime.Tree BehaviorTree = null;
    public NPCTargeting npcTargeting;

    [ViewField]
    public INpcMovable npcMovement;

    public NPCAnimation npcAnimation;

    public float attackRange; 

    private TargetLogic mTargetLogicBackupField;
    private TargetingSelection mTargetingSelection;
    public CharacterStatInteraction Player;
    public CharacterStatInteraction Tower;
    /// <summary>
    /// Setting the logic also swaps mTargetingSelection to the matching method; None leaves the
    /// previous delegate untouched.
    /// </summary>
    private TargetLogic mTargetLogic
    {
        get { return mTargetLogicBackupField; }
        set
        {
            mTargetLogicBackupField = value;
            switch (value)
            {
                case TargetLogic.None:
                    //nothing to do mTargetingSelection should be empty
                    break;
                case TargetLogic.PlayerOnly:
                    mTargetingSelection = PlayerOnly;
                    break;
                case TargetLogic.TowerOnly:
                    mTargetingSelection = TowerOnly;
                    break;
                case TargetLogic.PlayerThenTower:
                    mTargetingSelection = PlayerThenTower;
                    break;
                case TargetLogic.PlayerIfVisible:
                    mTargetingSelection = PlayerIfVisible;
                    break;
            }
        }
    }


    public float movementDelayAfterAttack = 1;

    public override void FirstRun()
    {
        base.FirstRun();
        npcTargeting = gameObject.GetComponentInChildren<NPCTargeting>();
        npcMovement = (INpcMovable)gameObject.GetComponentInChildren(typeof(INpcMovable));
        npcAnimation = gameObject.GetComponent<NPCAnimation>();
        // mInitPlayed gates the tree through TickInitAnimationAction until the init animation has
        // finished.
        npcAnimation.EndPlayingInitAnimation += () => mInitPlayed = true;


        BehaviorTree = BLAttacker.InstantiateTree(BLAttacker.TreeType.Enemy, this);
    }

    public override void SecondRun()
    {
        base.SecondRun();
        StartCoroutine(PostStart());
        SelectTargetSelectionScenario();
        //onDamageReceived
        characterStatInteraction.OnDamageReceived += CharacterStatInteractionOnOnDamageReceived;
    }

    void OnDisable()
    {
        // Clearing mInitPlayed makes TickInitAnimationAction fail until the init animation
        // finishes again after re-enabling.
        mInitPlayed = false;
        npcTargeting.SetTarget(null);
        characterStatInteraction.OnDamageReceived -= CharacterStatInteractionOnOnDamageReceived;
    }

    void CharacterStatInteractionOnOnDamageReceived(CharacterStatInteraction oSourceStats, float pDamage, IWeaponInfo pWeaponInfo, bool pCriticalHit)
    {
        // Damage from a player turns a tower-only NPC into one that goes for the player first;
        // other logics are left as they are.
        if (oSourceStats.characterInfo.ModelType == ModelType.Player && mTargetLogic == TargetLogic.TowerOnly)
        {
            mTargetLogic = TargetLogic.PlayerThenTower;
        }
    }

    IEnumerator PostStart()
    {
        while (!characterWeaponHolder.weaponEquipped)
        {
            yield return new WaitForEndOfFrame();
        }
        attackRange = characterWeaponHolder.UsableWeapon.WeaponInfo.Range;
        // The tree is advanced about ten times per second, and ticking stops for good once the
        // tree is null or play mode ends.
        while (Application.isPlaying && BehaviorTree != null)
        {
            yield return new WaitForSeconds(0.1f);
            BehaviorTree.Tick();
        }

    }

    delegate BehaveResult TargetingSelection();

    void SelectTargetSelectionScenario()
    {
        // Cleared first because the None case of mTargetLogic's setter does not touch the
        // delegate; with None, TickCheckForTargetAction then always fails.
        mTargetingSelection = null;
        mTargetLogic = LevelOperations.CurrentLevelInfo.Value.TargetLogic.GetRandom<TargetLogic>(TargetLogic.None);
        if (mTargetLogic == TargetLogic.None)
        {
            Debug.Log("No target logic for level " + LevelOperations.CurrentLevelInfo.Value.LevelName);
        }
    }

    bool TowerAvailable()
    {
        // Reuses the cached tower while it is active and alive; otherwise it caches the nearest
        // living, active tower, which may be null.
        if (Tower != null && Tower.gameObject.activeSelf && !Tower.mLifeStats.IsDead)
        {
            return true;
        }

        Tower = ClosestCreatureByType(ModelType.Tower, pEnabledOnly: true);

        if (Tower != null)
        {
            return true;
        }
        return false;
    }
    CharacterStatInteraction ClosestCreatureByType(ModelType pModelType,bool pEnabledOnly)
    {
        var creatures = CreatureRegistry.FindByModelType(pModelType);

        // With pEnabledOnly, entries without a GameObject, inactive in the hierarchy or dead are
        // dropped. The rest are ordered by distance to this NPC and the nearest is taken, or null
        // when none remain.
        var closest = (from item in creatures
                   where !pEnabledOnly || (item.GameObject != null && item.GameObject.activeInHierarchy && !item.Stats.mLifeStats.IsDead)
                   orderby Vector3.Magnitude(item.GameObject.transform.position - transform.position) ascending
                   select item).FirstOrDefault();

        return closest == null ? null : closest.Stats;

    }

    public BehaveResult TickInitAnimationAction(Behave.Runtime.Tree sender)
    {
        return mInitPlayed ? BehaveResult.Success : BehaveResult.Failure;
    }
    public BehaveResult TickCheckForTargetAction(Behave.Runtime.Tree sender)
    {
        if (mTargetingSelection != null)
        {
            return mTargetingSelection();
        }
        return BehaveResult.Failure;
    }

    BehaveResult TowerOnly()
    {
        if (TowerAvailable())
        {
            npcTargeting.SetTarget(Tower.transform);
            return BehaveResult.Success;
        }
        return BehaveResult.Failure;
    }
    BehaveResult PlayerOnly()
    {
        // The target is set before the range check, so a Failure for an out-of-range player still
        // leaves the player as npcTargeting's target.
        if (Player == null || (!Player.gameObject.activeInHierarchy))
        {
            Player = ClosestCreatureByType(ModelType.Player, pEnabledOnly: true);
        }
        if (Player != null && Player.gameObject.activeInHierarchy)
        {
            npcTargeting.SetTarget(Player.transform);
            if (npcTargeting.TargetWithinVisibilityRange())
            {
                return BehaveResult.Success;
            }
        }
        return BehaveResult.Failure;
    }

    BehaveResult PlayerThenTower()
    {

        if (Player == null || (!Player.gameObject.activeInHierarchy))
        {
            Player = ClosestCreatureByType(ModelType.Player, pEnabledOnly: true);
        }
        if (Player != null && Player.gameObject.activeInHierarchy)
        {
            npcTargeting.SetTarget(Player.transform);
            if (npcTargeting.TargetWithinVisibilityRange())
            {
                return BehaveResult.Success;
            }
        }
        // Falls back to the tower when no player is within visibility range.
        if (TowerAvailable())
        {
            npcTargeting.SetTarget(Tower.transform);
            return BehaveResult.Success;
        }
        return BehaveResult.Failure;
    }

    BehaveResult PlayerIfVisible()
    {
        if (Player == null || (!Player.gameObject.activeInHierarchy))
        {
            Player = ClosestCreatureByType(ModelType.Player, pEnabledOnly: true);
        }

        if (Player != null && Player.gameObject.activeInHierarchy)
        {
            npcTargeting.SetTarget(Player.transform);
            if (npcTargeting.TargetWithinVisibilityRange())
            {
                // Beyond being within visibility range, the player must also be reachable by an
                // unblocked navmesh path or be within projected attack range.
                if (npcTargeting.TargetNavMeshVisible() || npcTargeting.TargetProjectionWithinRange())
                {
                    return BehaveResult.Success;
                }
            }
        }
        return BehaveResult.Failure;
    }

    public BehaveResult TickMoveToTargetAction(Behave.Runtime.Tree sender)
    {
        if (npcTargeting.TargetTransform != null)
        {
            npcMovement.SetTarget(npcTargeting.TargetTransform);
            return BehaveResult.Success;
        }
        return BehaveResult.Failure;
    }

    public BehaveResult TickAttackAction(Behave.Runtime.Tree sender)
    {
        try
        {
            // The catch turns any exception here, such as one from a null TargetTransform, into
            // Failure.
            if (!characterStatInteraction.mLifeStats.IsDead && npcTargeting.TargetTransform.gameObject.activeSelf && (npcTargeting.TargetWithinAttackRange() || npcTargeting.TargetProjectionWithinRange()))
            {
                mBaseActionScript.SetAttack();
                return BehaveResult.Success;
            }
        }
        catch (System.Exception)
        {
            return BehaveResult.Failure;
        }
        return BehaveResult.Failure;
    }

    private float mTimeToContiniue;
    private bool mInitPlayed;

    /// <summary>
    /// Works in three phases. The first call (mTimeToContiniue near 0) schedules the end and pauses
    /// movement. Later calls return Running until that time, and the first call after it resets to
    /// 0 and succeeds. Example with movementDelayAfterAttack 1 at Time.time 10: the end is set to
    /// 11, calls return Running until 11, then Success.
    /// </summary>
    public BehaveResult TickDelayAfterAttackAction(Behave.Runtime.Tree sender)
    {
        if (mTimeToContiniue > Time.time)
        {
            return BehaveResult.Running;
        }
        if (System.Math.Abs(mTimeToContiniue) < 0.1f)
        {
            mTimeToContiniue = Time.time + movementDelayAfterAttack;
            npcMovement.SetMovementPause(movementDelayAfterAttack);
            return BehaveResult.Running;
        }
        else
        {
            mTimeToContiniue = 0;
            return BehaveResult.Success;
        }
    }

    /// <summary>
    /// Agent-level tick of IAgent; it always succeeds, and the work is done by the Tick...Action
    /// methods.
    /// </summary>
    public BehaveResult Tick(Behave.Runtime.Tree sender, bool init)
    {
        return BehaveResult.Success;
    }

    public void Reset(Behave.Runtime.Tree sender)
    {
    }

    /// <summary>
    /// Always picks the first ID offered.
    /// </summary>
    public int SelectTopPriority(Behave.Runtime.Tree sender, params int[] IDs)
    {
        return IDs[0];
    }

}
