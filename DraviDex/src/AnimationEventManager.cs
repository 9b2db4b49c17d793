/*
 * Receives animation event strings of the form "Type_Name" and dispatches them. A Sound event
 * raises OnAnimation with the name, and a Damage event makes the equipped weapon attack with this
 * character's stats.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AnimationEventManager : BaseComponent
{
	public delegate void AnimationSound(string pAnimationName);

	public event AnimationSound OnAnimation;

	private void Execute(string pStringParam)
	{
		// Example: "Sound_swing" gives type "Sound" and name "swing". Parts after a second
		// underscore are ignored, and a string with no underscore throws IndexOutOfRangeException
		// on the next line.
		string animationEventTypeName = pStringParam.Split('_')[0];
		string animationName= pStringParam.Split('_')[1];

		AnimationEventType animationEventType;

		try
		{
			animationEventType = (AnimationEventType)Enum.Parse(typeof(AnimationEventType), animationEventTypeName);
		}
		catch (Exception)
		{
			// The parse error is replaced by one that names the type text that could not be
			// parsed.
			throw new Exception("Unable to parse animation event type " + animationEventTypeName);
		}

		ExecuteEvent(animationEventType, animationName);
	}

	private void ExecuteEvent(AnimationEventType pAnimationEventType, string pAnimationName)
	{
		switch (pAnimationEventType)
		{
			case AnimationEventType.None:
				break;

			case AnimationEventType.Sound:
				if(OnAnimation != null)
				{
					OnAnimation(pAnimationName);
				}
				break;

			case AnimationEventType.Damage:
				// Damage events do nothing when no weapon is equipped.
				if (characterWeaponHolder.weaponEquipped)
				{
                    characterWeaponHolder.UsableWeapon.Attack(characterStatInteraction);
				}

				break;

			default:
				throw new ArgumentOutOfRangeException("pAnimationEventType");
		}
	}
}
