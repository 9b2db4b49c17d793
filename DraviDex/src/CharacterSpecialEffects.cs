/*
 * Spawns visual effects through the static resource manager when a character takes damage, dies,
 * is resurrected or respawns, and passes each effect to DynamicObject.Destroy with a delay. For
 * some roles it also passes the dead character itself. Event handlers are attached only in
 * SecondRun, when the object is enabled again as a reused resource, and they rely on
 * characterStatInteraction having been filled by an earlier FirstRun. OnDisable detaches all of
 * them. Damage effects are throttled by a cooldown flag that is shared with a coroutine.
 */
using DraviDex.Data;
using System.Collections;
using UnityEngine;

public class CharacterSpecialEffects : BaseComponent
{
    [SerializeField]
	public CharacterEffects characterEffects;
	private bool mCanPlayEffect = true;
    private float mEffectDelay = 0.3f;

	public override void SecondRun()
	{
		base.SecondRun();

		characterStatInteraction.OnDamageReceived += CharacterStatInteractionOnOnDamageReceived;
		characterStatInteraction.OnDamageReceivedFromScene += CharacterStatInteractionOnOnDamageReceivedFromScene;
		characterStatInteraction.OnDeath += CharacterStatInteractionOnOnDeath;
		characterStatInteraction.Resurrecting += CharacterStatInteractionOnResurrecting;
		characterStatInteraction.Respawn += CharacterStatInteractionOnRespawn;

		LevelEvents.OnLevelAborted += LevelEventsOnOnLevelAborted;
		// Reset on every reuse, so effects start enabled whatever state an earlier cooldown left
		// the flag in.
		mCanPlayEffect = true;
	}

	private void CharacterStatInteractionOnRespawn(object sender, System.EventArgs eventArgs)
	{
		if (StaticResourceManager.ResourceManager == null)
		{
			return;
		}
		CharacterEffects.CharacterEffectEntry effect = characterEffects.Respawn;
		if (effect == null)
		{
			return;
		}
		
		// One unit behind the character: at (2, 0, 5) facing +z, the effect spawns at (2, 0, 4).
		Vector3 pos = new Vector3(transform.position.x, transform.position.y, transform.position.z) - transform.forward * 1;
		GameObject createdEffect = StaticResourceManager.ResourceManager.SpawnCharacterEffect(effect.EffectName, pos, transform.rotation);
		DynamicObject.Destroy(createdEffect, effect.EffectDuration);
	}

	private void LevelEventsOnOnLevelAborted(object sender, System.EventArgs eventArgs)
	{
		// Only characters in the Tower role are destroyed when the level is aborted, and with no
		// delay.
		if (characterStatInteraction.characterInfo.CreatureRole == CreatureRole.Tower)
		{
			DynamicObject.Destroy(gameObject, 0);
		}
	}

	private void CharacterStatInteractionOnResurrecting(object sender, System.EventArgs eventArgs)
	{
		foreach (CharacterEffects.CharacterEffectEntry effect in characterEffects.ResurrectEffects)
		{
			GameObject createdEffect = StaticResourceManager.ResourceManager.SpawnCharacterEffect(effect.EffectName,
				transform.position,
				transform.rotation);
			DynamicObject.Destroy(createdEffect, effect.EffectDuration);
		}
	}

	void CharacterStatInteractionOnOnDamageReceivedFromScene(SceneDamagerType pSceneDamagerType, float pDamage)
	{
		
	}

	void CharacterStatInteractionOnOnDeath(CharacterStatInteraction pCharacterStatInteraction, DeathCause pCause)
	{
		// Each death effect is rolled on its own. With an EffectProbability of 0.25, about a
		// quarter of deaths spawn it, and several entries can fire on the same death.
		foreach (CharacterEffects.CharacterEffectEntry effect in characterEffects.DeathEffects)
		{
			float rnd = UnityEngine.Random.Range(0f, 1f);
			if (rnd < effect.EffectProbability)
			{
				Vector3 pos = new Vector3(gameObject.transform.position.x,
					gameObject.transform.position.y,
					gameObject.transform.position.z);

				Quaternion playerRotation = UnityEngine.Random.rotation;
				// Only the y angle is random; the effect stands upright.
				Quaternion rot = Quaternion.Euler(new Vector3(0, playerRotation.eulerAngles.y, 0));

				GameObject createdEffect = StaticResourceManager.ResourceManager.SpawnCharacterEffect(effect.EffectName, pos ,rot);
				DynamicObject.Destroy(createdEffect, effect.EffectDuration);
			}
		}

		CharacterEffects.CharacterEffectEntry criticalEffectEntry = characterEffects.CriticalDeath;

		// The critical-death roll decides the corpse delay. If the critical effect spawns, the
		// body goes with no delay; otherwise it goes after 5 seconds, which also applies when
		// CriticalDeath is null.
		float timeToDestroy = 0;

		if (criticalEffectEntry != null)
		{
			float rnd = UnityEngine.Random.Range(0f, 1f);

			if (rnd <= criticalEffectEntry.EffectProbability)
			{
				Vector3 rand = UnityEngine.Random.rotation.eulerAngles;
				rand = new Vector3(0, rand.y, 0);
					
				GameObject createdEffect = StaticResourceManager.ResourceManager.SpawnCharacterEffect(criticalEffectEntry.EffectName, 
					transform.position, Quaternion.Euler(rand));
				DynamicObject.Destroy(createdEffect, criticalEffectEntry.EffectDuration);
				
				timeToDestroy = 0;
			}
			else
			{
				timeToDestroy = 5;
			}

		}
		else
		{
			timeToDestroy = 5;
		}
			
		// Bosses, players and towers are never destroyed here; every other role is passed to
		// DynamicObject.Destroy with that delay.
		if (pCharacterStatInteraction.characterInfo.CreatureRole != CreatureRole.Boss &&
			pCharacterStatInteraction.characterInfo.CreatureRole != CreatureRole.Player &&
			pCharacterStatInteraction.characterInfo.CreatureRole != CreatureRole.Tower)
		{
			DynamicObject.Destroy(gameObject, timeToDestroy);
		}
	}

	void CharacterStatInteractionOnOnDamageReceived(CharacterStatInteraction oSourceStats, float pDamage, IWeaponInfo pWeaponInfo, bool pCriticalHit)
	{
        Vector3 effectpos = collider.bounds.center;

        // While the flag is false, hits within 0.3 seconds of the last shown one spawn nothing.
        // Each spawned effect gets a fixed 0.3 second lifetime rather than its EffectDuration.
        if (mCanPlayEffect)
        {
            StartCoroutine(DamageReceiveEffectCooldown());

            foreach (CharacterEffects.CharacterEffectEntry effect in characterEffects.DamageReceivingEffects)
            {
                GameObject createdEffect = StaticResourceManager.ResourceManager.SpawnCharacterEffect(effect.EffectName, effectpos, UnityEngine.Random.rotation);
                DynamicObject.Destroy(createdEffect, 0.3f);
            }
        }
	}

    private IEnumerator DamageReceiveEffectCooldown()
    {
        // The guard keeps a second start from restarting the wait.
        if (mCanPlayEffect)
        {
            mCanPlayEffect = false;
            yield return new WaitForSeconds(mEffectDelay);
            mCanPlayEffect = true;
        }

        yield break;
    }

	void OnDisable()
	{
		characterStatInteraction.OnDamageReceived -= CharacterStatInteractionOnOnDamageReceived;
		characterStatInteraction.OnDamageReceivedFromScene -= CharacterStatInteractionOnOnDamageReceivedFromScene;
		characterStatInteraction.OnDeath -= CharacterStatInteractionOnOnDeath;
		characterStatInteraction.Resurrecting -= CharacterStatInteractionOnResurrecting;
		LevelEvents.OnLevelAborted -= LevelEventsOnOnLevelAborted;
		characterStatInteraction.Respawn -= CharacterStatInteractionOnRespawn;
	}
}
