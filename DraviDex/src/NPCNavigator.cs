/*
 * Moves an NPC toward a target with a NavMeshAgent, and turns it in place instead once
 * npcTargeting reports the target in attack or projected range. DisableNavMeshAgent swaps the
 * agent for a non-kinematic rigidbody, and SecondRun restores agent mode. Death disables the
 * agent, and timed pauses come from SetMovementPause.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NOTE:we experimented MaskedBehaviour but currently DisableNavMeshAgent is used instead.
/// Maybe we can make it with SetRigidBody.
/// 
/// </summary>
public class NPCNavigator : BaseMovement, INpcMovable
{
    public NavMeshAgent NavMeshAgent;
    public NPCTargeting npcTargeting;

    public Transform Target;
    private bool mMovementPause;

    private bool AgentDisabled;
    private bool mTargetIsTower;

    public bool MovementPause
    {
        get { return mMovementPause; }
        set
        {
            // Any assignment, true or false, stops an enabled agent.
            if (NavMeshAgent.enabled)
            {
                NavMeshAgent.Stop();
            }
            mMovementPause = value;
        }
    }

    public override void FirstRun()
    {
        base.FirstRun();
        NavMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        npcTargeting = gameObject.GetComponent<NPCTargeting>();
    }

    public override void SecondRun()
    {
        base.SecondRun();
        MovementPause = false;
        // Undoes the fivefold radius reduction made by DisableNavMeshAgent: a radius of 0.5 that
        // was shrunk to 0.1 returns to 0.5.
        if (AgentDisabled)
        {
            //Try to not stuck in another creep
            var collider = gameObject.GetComponent<CapsuleCollider>();
            if (collider != null)
            {
                collider.radius *= 5;
            }
        }

        NavMeshAgent.enabled = true;
        NavMeshAgent.speed = MovementSpeed;
        characterStatInteraction.OnDeath += CharacterStatInteractionOnOnDeath;
        AgentDisabled = false;
        rigidbody.isKinematic = true;
    }

    void CharacterStatInteractionOnOnDeath(CharacterStatInteraction pCharacterStatInteraction, DeathCause pCause)
    {
        if (AgentDisabled) return;
        if (gameObject.activeSelf)
        {
            NavMeshAgent.Stop();
        }
        NavMeshAgent.enabled = false;
    }

    private bool TargetReached
    {
        get
        {
            return npcTargeting.TargetWithinAttackRange();
        }
    }
    private bool CanMove
    {
        get
        {
            // True when the agent is active, the NPC is alive and a target is set.
            return !AgentDisabled && !mLifeStats.IsDead && Target != null;
        }
    }
    public override void Update()
    {
        base.Update();
        if (!CanMove) return;
        if (MovementPause) return;
        if (TargetReached) return;
        // Destinations are refreshed each frame only while the target is outside both attack range
        // and projected range.
        if (npcTargeting.TargetProjectionWithinRange()) return;

        NavMeshAgent.SetDestination(Target.position);
    }


    public override void LateUpdate()
    {
        base.LateUpdate();
        if (!CanMove) return;
        if (TargetReached || npcTargeting.TargetProjectionWithinRange())
        {
            Vector3 dirVector = Target.position - transform.position;
            // RotateTowards turns by at most step radians, so the NPC turns at 5 radians per
            // second; a 0.02 s frame gives 0.1 radians.
            float step = 5 * Time.deltaTime;
            Vector3 newRotation = Vector3.RotateTowards(transform.forward, dirVector, step, 0);
            transform.rotation = Quaternion.LookRotation(newRotation);
            if (NavMeshAgent != null)
            {
                NavMeshAgent.updateRotation = true;
            }
        }
    }

    public void SetTarget(Transform pTarget)
    {
        Target = pTarget;
    }

    public void SetMovementPause(float pSeconds)
    {
        // Each call starts its own coroutine, and whichever one finishes first sets MovementPause
        // back to false.
        StartCoroutine(MovementPauseCoroutine(pSeconds));
    }

    IEnumerator MovementPauseCoroutine(float pSeconds)
    {
        MovementPause = true;
        yield return new WaitForSeconds(pSeconds);
        MovementPause = false;
    }

    public void DisableNavMeshAgent()
    {
        if (AgentDisabled) return;
        AgentDisabled = true;
        // The rigidbody takes over physics while the agent is off; the guard at the top keeps the
        // radius from being divided twice.
        rigidbody.isKinematic = false;
        NavMeshAgent.enabled = false;
        var collider = gameObject.GetComponent<CapsuleCollider>();
        if (collider != null)
        {
            collider.radius /= 5;
        }
    }

    public void OnDisable()
    {
        characterStatInteraction.OnDeath -= CharacterStatInteractionOnOnDeath;
        Target = null;
    }
}
