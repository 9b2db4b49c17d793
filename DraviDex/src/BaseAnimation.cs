/*
 * Base for character animation. It hooks attack and death events, picks random clips whose names
 * contain a given word, and speeds up attack clips so they fit within the weapon's delay. Attack
 * only sets a flag that subclasses read. Death waits one frame before playing. Event handlers stay
 * attached across OnDisable when the resource is reused.
 */
using System.Collections;
using UnityEngine;

public abstract class BaseAnimation : BaseComponent, IAnimable 
{
	protected bool mAttackSet;

	public override void SecondRun()
	{
		base.SecondRun();
		// A reused resource kept its handlers through OnDisable, so they are taken off before
		// being added again.
		if (mBaseActionScript != null) mBaseActionScript.OnAttack -= Attack;
		characterStatInteraction.OnDeath -= Die;
		if (mBaseActionScript != null) mBaseActionScript.OnAttack += Attack;
		characterStatInteraction.OnDeath += Die;
	}

	public string AttackAnimationName
	{
		get
		{
			string animationName = animation.RandomAnimationNameContaining("attack", characterWeaponHolder.WeaponName);

			AnimationState animationState = animation[animationName];

			// Speed is reset to 1 on every call, so each adjustment starts from normal playback
			// rather than from an earlier one.
			animationState.speed = 1f;

			// Example: a weapon Delay of 1 with Agility 200 gives a delay of 0.5; a clip 1.5 long
			// then plays at speed 3, so it finishes in 0.5. Clips shorter than the delay keep
			// speed 1 and are never slowed down.
			var delay = characterWeaponHolder.UsableWeapon.WeaponInfo.Delay / (mBaseStats.Agility / 100f);

			if (animationState.length > delay)
				animationState.speed *= animationState.length / delay;

			return animationName;
		}
	}

    public string DeathAnimationName
    {
		get { return animation.RandomAnimationNameContaining("death"); }
    }

    public void Die(CharacterStatInteraction pCharacterStatInteraction, DeathCause pCause)
	{
        // StartCoroutine cannot run on an inactive object, so characters that are already inactive
        // play no death animation.
        if (gameObject.activeSelf)
        {
            StartCoroutine(DelayedDeathAnimation());
        }
	}

	private IEnumerator DelayedDeathAnimation()
	{
		// Waiting until the end of the frame lets the rest of the frame's updates run before every
		// other clip is stopped.
		yield return new WaitForEndOfFrame();

		if (!string.IsNullOrEmpty(DeathAnimationName))
		{
			animation.Play(DeathAnimationName, PlayMode.StopAll);
		}
	}

	protected void Attack()
	{
		// Attack only records that an attack happened; subclasses decide when to act on
		// mAttackSet.
		mAttackSet = true;
	}

    public virtual void OnDisable()
    {
	    // For a reused resource the handlers are kept attached; SecondRun removes and re-adds
	    // them, so they are not added twice.
	    if (ResourceReused) return;
		if (mBaseActionScript != null) mBaseActionScript.OnAttack -= Attack;
        characterStatInteraction.OnDeath -= Die;
    }
}
