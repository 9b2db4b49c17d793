/*
 * Sets up and drives a player's legacy Animation component so that the upper and lower body play
 * separate clips. FirstRun assigns bone masks, blend modes and layers to the weapon, locomotion,
 * attack, idle and death states. SecondRun attaches the attack, resurrect, defeat and death
 * handlers, and OnDisable removes the same four. Each frame, Update turns the movement vector into
 * direction weights in movementDirections, and LateUpdate turns those weights into cross-fades and
 * blends. Both frame methods do nothing while the character is dead.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireEditor(typeof(PlayerAnimation))]
public class PlayerAnimation : BaseAnimation {
	
	public Transform root;
	public PlayerMovement playerMovement;
	
	/// <summary>
	/// Holds the directional weights. Opposite directions cannot both be non-zero: setting one
	/// zeroes the other through its setter, and setting Idle zeroes all four. Writing the public
	/// m-fields directly bypasses that rule.
	/// </summary>
	[System.Serializable]
	public class MovementDirections
	{
	    public float Forward
	    {
	        get { return mForward; }
	        set
	        { 
	            mBackward = 0;
	            mForward = value;
	        }
	    }
        public float Backward 
	    {
            get { return mBackward; }
            set
            {
                mForward = 0;
                mBackward = value;
            }
        }
        public float Right
        {
            get { return mRight; }
            set
            {
                mLeft = 0;
                mRight = value;
            }
        }
        public float Left
        {
            get { return mLeft; }
            set
            {
                mRight = 0;
                mLeft = value;
            }
        }
        public float Idle
        {
            get { return mIdle; }
            set
            {
                mRight=0;
                mLeft=0;
                mForward=0;
                mBackward=0;
                mIdle = value;
            }
        }

        public float mForward;
        public float mBackward;
        public float mRight;
        public float mLeft;
        public float mIdle;
	}

    public MovementDirections movementDirections = new MovementDirections();
	public override void FirstRun ()
	{
		base.FirstRun ();
        playerMovement = gameObject.GetComponent<PlayerMovement>();
	    root = transform.root;
	    // Upper-body bones used as the mixing mask. Because AddMixingTransform is called with
	    // recurse true, each listed transform's children are included too.
	    List<Transform> upperbodyMixing = new List<Transform>()
	    {
            transform.Find("GlobalMove01/Iks01/rp_l_hand01"),
            transform.Find("GlobalMove01/Iks01/rp_r_hand01"),
            transform.Find("GlobalMove01/Joints01/bn_spA01"),
        };
        List<Transform> lowerbodyMixing = new List<Transform>()
        {
            transform.Find("GlobalMove01/ControlObjects01/cc_COG/cc_hips01"),
            transform.Find("GlobalMove01/ControlObjects01/cc_r_foot01"),
            transform.Find("GlobalMove01/ControlObjects01/cc_l_foot01"),
            transform.Find("GlobalMove01/Joints01/bn_r_thigh01"),
            transform.Find("GlobalMove01/Joints01/bn_l_thigh01"),
        };

	    // Each weapon the character owns must have matching "run <weapon>" and "idle <weapon>"
	    // states in lower case, or the indexer below returns null and the setup throws.
	    var weaponsInfo = StaticResourceManager.ResourceManager.CharacterWeaponInfos(characterStatInteraction.characterInfo.CharacterName);
        var mUpperRunAnimations = new List<string>();
        weaponsInfo.ForEach(item => mUpperRunAnimations.Add("run " + item.WeaponName.ToLower()));
        foreach(string runAnimationName in mUpperRunAnimations)
		{
            foreach (var mixingTransform in upperbodyMixing)
            {
                // The blend mode and layer are set again on every pass of the inner loop; only the
                // mask additions accumulate.
                animation[runAnimationName].AddMixingTransform(mixingTransform, true);
                animation[runAnimationName].blendMode = AnimationBlendMode.Blend;
                animation[runAnimationName].layer = 2;
            }
		}

		//all the lower body -> locomotion
		List<String> locomotionRunAnimations = new List<string>
		{
			"run forward",
			"run backward",
			"run left",
			"run right",
		};
		foreach(string locomootionRunAnimation in locomotionRunAnimations)
		{
            foreach (var mixingTransform in lowerbodyMixing)
            {
                animation[locomootionRunAnimation].AddMixingTransform(mixingTransform, true);
                animation[locomootionRunAnimation].blendMode = AnimationBlendMode.Blend;
                animation[locomootionRunAnimation].layer = 2;
            }
        }

		//attack
		List<AnimationState> attackAnimations = new List<AnimationState>();
		// Matches by substring, so any state whose name contains "attack" is masked to the upper
		// body on layer 4, above the layer-2 run and idle states.
		foreach(AnimationState state in animation)
		{
			if (state.name.Contains("attack"))
			{
				attackAnimations.Add(state);
			}
		}
		foreach(AnimationState attack in attackAnimations)
		{
            foreach (var mixingTransform in upperbodyMixing)
            {
                animation[attack.name].AddMixingTransform(mixingTransform, true);
                animation[attack.name].blendMode = AnimationBlendMode.Blend;
                animation[attack.name].layer = 4;
            }
        }

		//idle
        var mUpperIdleAnimations = new List<string>();
        weaponsInfo.ForEach(item => mUpperIdleAnimations.Add("idle " + item.WeaponName.ToLower()));
        foreach (string idleAnimationName in mUpperIdleAnimations)
		{
	        foreach (var mixingTransform in upperbodyMixing)
	        {
                animation[idleAnimationName].AddMixingTransform(mixingTransform, true);
                animation[idleAnimationName].blendMode = AnimationBlendMode.Blend;
                animation[idleAnimationName].layer = 2;
            }
		}
        
		// Copies the "idle chainsaw" clip as a separate "lower idle" state so it can be masked to
		// the legs on layer 3 independently of the upper-body idle. That clip must exist for every
		// player.
		animation.AddClip(animation["idle chainsaw"].clip, "lower idle");
        foreach (var mixingTransform in lowerbodyMixing)
        {
            animation["lower idle"].AddMixingTransform(mixingTransform, true);
            animation["lower idle"].blendMode = AnimationBlendMode.Blend;
            animation["lower idle"].layer = 3;
        }
        
		//death
		foreach(AnimationState state in animation)
		{
			// Layer 8 puts death clips above all layers assigned here, so they win while playing.
			if (state.name.Contains("death"))
			{
				state.layer = 8;
			}
		}
	}
	
	public override void SecondRun ()
	{
		base.SecondRun ();
        // Every subscription here is removed in OnDisable; the two lists must stay paired or
        // handlers stay attached to the static GameEvents.
        mBaseActionScript.OnAttack += BaseActionScriptOnOnAttack;
		characterStatInteraction.Resurrecting += CharacterStatInteractionOnResurrecting;
        DraviDex.GameEvents.OnPlayerDefeat += CharacterStatInteractionDefeat;
        DraviDex.GameEvents.OnPlayerDeath += GameEventsOnOnPlayerDeath;
	}

    private void GameEventsOnOnPlayerDeath(CharacterStatInteraction pCharacterStatInteraction)
    {
        // Only plays when the base class supplies a non-empty death animation name; StopAll clears
        // both body halves.
        if (!String.IsNullOrEmpty(DeathAnimationName))
        {
            animation.Play(DeathAnimationName, PlayMode.StopAll);
        }
    }

    private void CharacterStatInteractionOnResurrecting(object sender, EventArgs eventArgs)
	{
		var resurrectingAnimationName = animation.RandomAnimationNameContaining("Resurrect");
        animation.Play(resurrectingAnimationName, PlayMode.StopAll);
	}

    private void CharacterStatInteractionDefeat(CharacterStatInteraction pStatInteraction)
    {
        var defeatAnimationName = animation.RandomAnimationNameContaining("Defeat");
        animation.Play(defeatAnimationName, PlayMode.StopAll);
    }


	private void BaseActionScriptOnOnAttack()
	{
        // Stops the current weapon idle and run states, then fades almost instantly into the
        // attack over 0.01 seconds.
        animation.Stop("idle " + characterWeaponHolder.WeaponName);
        animation.Stop("run " + characterWeaponHolder.WeaponName);
        animation.CrossFade(AttackAnimationName, 0.01f);
	}
	
	public override void Update ()
	{
	    if (characterStatInteraction.mLifeStats.IsDead)
	    {
	        return;
	    }
        
		Vector2 movement = playerMovement.AnimationVector;
		// Under 0.1 on both axes counts as standing still. Setting Idle to 1 also zeroes all four
		// direction weights.
		if(Math.Abs(movement.x) < 0.1f && Math.Abs(movement.y) < 0.1f)
		{
            movementDirections.Idle = 1.0f;
		}
		else if(!mPlayerInput.Attacking)
		{
            // When not attacking, the character is always weighted fully forward, whatever the
            // actual direction of movement.
            movementDirections.Idle = 0f;
            movementDirections.Right = 0f;
            movementDirections.Left = 0f;
            movementDirections.Backward = 0f;
            movementDirections.Forward = 1f;
		}
		else
		{
            movementDirections.Idle = 0f;
            // Total is non-zero here because at least one axis reached 0.1. For example, (0.3,
            // 0.6) gives total 0.9, percY 0.667 and percX 0.333, so Forward is 0.667 and Right is
            // 0.333.
            var total = Mathf.Abs(movement.x) + Mathf.Abs(movement.y);
            var percY = movement.y / total;
            var percX = movement.x / total;
			if (percY >= -.2) 
			{
                movementDirections.Forward = percY;
				if (percX > 0)
				{
                    movementDirections.Right = percX;
				}
				else
				{
                    movementDirections.Left = 1 - percY;
				}
			}
			else
			{ //Backward
                movementDirections.Backward = Mathf.Abs(percY);
                if (percX > 0)
				{
                    movementDirections.Left = percX;
				}
				else
				{
                    movementDirections.Right = 1 - Mathf.Abs(percY);
				}
			}
		}
	}
	
	public override void LateUpdate ()
	{
	    if (characterStatInteraction.mLifeStats.IsDead)
	    {
	        return;
	    }

	    // Without an equipped weapon, none of the weapon states or locomotion blends are touched.
	    if (!characterWeaponHolder.weaponEquipped)
	    {
	        return;
	    }

	    // Update sets Idle to exactly 0 or 1, so this threshold only separates those two cases.
	    var isRunning = movementDirections.Idle < .95f;
		if (!mPlayerInput.Attacking) 
		{
            // Synchronizes playback speed across layer 2, keeping the upper-body weapon run or
            // idle in step with the leg cycles on the same layer.
            animation.SyncLayer(2);
            if (isRunning)
			{
                animation.Stop("idle " + characterWeaponHolder.WeaponName);
                animation.CrossFade("run " + characterWeaponHolder.WeaponName, 0.3f);
			}		
			else 
			{
                animation.Stop("run " + characterWeaponHolder.WeaponName);
                animation.CrossFade("idle " + characterWeaponHolder.WeaponName.ToLower(), 0.4f);
			}
		}
			
		//run
		if(isRunning)
		{
            // Each direction weight eases toward its target over 0.1 seconds. Weights of zero fade
            // those states out rather than cutting them.
            animation.Blend("run forward", movementDirections.Forward, 0.1f);
            animation.Blend("run backward", movementDirections.Backward, 0.1f);
            animation.Blend("run right", movementDirections.Right, 0.1f);
            animation.Blend("run left", movementDirections.Left, 0.1f);
            animation.Stop("lower idle");
		}
		else 
		{		
            animation.Stop("run forward");
            animation.Stop("run backward");
            animation.Stop("run right");
            animation.Stop("run left");
            // The legs switch to the copied idle clip while all four run directions are stopped.
            animation.Blend("lower idle", 1f, 0.1f);
		}
	}

	public override void OnDisable ()
	{
	    base.OnDisable();
        mBaseActionScript.OnAttack -= BaseActionScriptOnOnAttack;
        characterStatInteraction.Resurrecting -= CharacterStatInteractionOnResurrecting;
        DraviDex.GameEvents.OnPlayerDefeat -= CharacterStatInteractionDefeat;
        DraviDex.GameEvents.OnPlayerDeath -= GameEventsOnOnPlayerDeath;
	}
}
