/*
 * Sets up a tower's legacy animations: death is raised to layer 5 and slowed to 40% speed, and
 * SecondRun restarts idle. Event handlers stop idle on death and play a damage clip followed by
 * idle. Each optional clip is checked for existence first, and OnDisable detaches both handlers.
 */
using UnityEngine;

public class TowerAnimation : BaseAnimation {

    public override void FirstRun()
    {
        base.FirstRun();

        //Set this animation to win out over any other animations
        if (animation["death"] != null)
        {
            animation["death"].layer = 5;
            // Scaling by 0.4 makes a speed of 1 play at 0.4, so the clip lasts 2.5 times as long.
            animation["death"].speed = animation["death"].speed * .4f;
        }
    }

    public override void SecondRun()
    {
        base.SecondRun();
        // Stops any death clip left from an earlier run before idle resumes.
        if (animation["death"] != null)
        {
            animation.Stop("death");
        }
        if (animation["idle"] != null)
        {
            animation.Play("idle", PlayMode.StopAll);
        }
        characterStatInteraction.OnDeath += CharacterStatInteractionOnOnDeath;
        characterStatInteraction.OnDamageReceived += CharacterStatInteractionOnOnDamageReceived;
    }


    private void CharacterStatInteractionOnOnDeath(CharacterStatInteraction pCharacterStatInteraction, DeathCause pCause)
    {
        if (animation["idle"] != null)
        {
            animation.Stop("idle");
        }
    }

    private void CharacterStatInteractionOnOnDamageReceived(CharacterStatInteraction oSourceStats, float pDamage, IWeaponInfo pWeaponInfo, bool pCriticalHit)
    {
        if (animation["damagereceive"] == null)
        {
            return;
        }
        animation.Play("damagereceive");
        // Queued by default until the damage clip completes, so idle resumes afterward.
        animation.PlayQueued("idle");
    }

    public override void OnDisable()
    {
        base.OnDisable();
        characterStatInteraction.OnDamageReceived -= CharacterStatInteractionOnOnDamageReceived;
        characterStatInteraction.OnDeath -= CharacterStatInteractionOnOnDeath;

    }
	
}
