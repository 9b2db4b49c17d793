/*
 * Supplies a Unity component with the per-action hooks of a Behave behaviour-tree agent: target
 * checking, attacking, moving to the target, post-attack delay and animation setup. Each Init
 * succeeds at once, while each Tick and Reset forward to the abstract Tick and Reset. A subclass
 * therefore handles every action in one place unless it overrides a single hook. The string,
 * float, agent and data arguments are ignored throughout.
 */
using Behave.Runtime;
using UnityEngine;

/// <summary>
/// Being abstract, it must be subclassed before use; the subclass supplies Tick, Reset and
/// SelectTopPriority.
/// </summary>
public abstract class BAAttacker_AttackerBlueprint : MonoBehaviour, IAgent
{
    /// <summary>
    /// Every action's Tick lands here with identical arguments, so the subclass must tell actions
    /// apart from the sender tree or its own state.
    /// </summary>
    public abstract BehaveResult Tick(Tree sender, bool init);
    public abstract void Reset(Tree sender);
    /// <summary>
    /// Nothing in this class calls it.
    /// </summary>
    public abstract int SelectTopPriority(Tree sender, params int[] ids);

    #region CheckForTarget
    public virtual BehaveResult InitCheckForTargetAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        // Returns Success without setup, so the action goes straight to ticking unless overridden.
        return BehaveResult.Success;
    }

    public virtual BehaveResult TickCheckForTargetAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        // Passes the tree's TickInit flag as init rather than a fixed value.
        return Tick(sender, sender.TickInit);
    }

    public virtual void ResetCheckForTargetAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        Reset(sender);
    }
    #endregion

    #region Attack
    public virtual BehaveResult InitAttackAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Success;
    }

    public virtual BehaveResult TickAttackAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, sender.TickInit);
    }

    public virtual void ResetAttackAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        Reset(sender);
    }
    #endregion

    #region MoveToTarget
    public virtual BehaveResult InitMoveToTargetAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Success;
    }

    public virtual BehaveResult TickMoveToTargetAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, sender.TickInit);
    }

    public virtual void ResetMoveToTargetAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        // Resets the shared state, so clearing one action clears it for all of them.
        Reset(sender);
    }
    #endregion

    #region DelayAfterAttack
    public virtual BehaveResult InitDelayAfterAttackAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Success;
    }

    public virtual BehaveResult TickDelayAfterAttackAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, sender.TickInit);
    }

    public virtual void ResetDelayAfterAttackAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        Reset(sender);
    }
    #endregion

    #region InitAnimation
    public virtual BehaveResult InitInitAnimationAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Success;
    }

    public virtual BehaveResult TickInitAnimationAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        // Override this to give animation setup behaviour separate from the shared Tick.
        return Tick(sender, sender.TickInit);
    }

    public virtual void ResetInitAnimationAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        Reset(sender);
    }
    #endregion
}
