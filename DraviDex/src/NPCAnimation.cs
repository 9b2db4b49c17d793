/*
 * Drives an NPC's legacy Animation component. Attack clips and the "init" clip are lifted to
 * higher layers. An init clip plays once after SecondRun, and its end is announced through
 * EndPlayingInitAnimation. Once a weapon is equipped, each frame chooses walk or idle from how far
 * the root moved.
 */
using System.Collections;
using UnityEngine;

[RequireEditor(typeof(NPCAnimation))]
public class NPCAnimation : BaseAnimation
{
    public Vector3 lastPos;


    public override void FirstRun()
    {
        base.FirstRun();
        foreach (AnimationState state in animation)
        {
            if (state.name.Contains("attack"))
            {
                state.layer = 2;
            }
        }

        // Higher layers take precedence in Unity's Animation blending, so attacks (layer 2) and
        // init (layer 3) override walk and idle.
        if (animation["init"] != null) animation["init"].layer = 3;
    }

    public System.Action EndPlayingInitAnimation;

    IEnumerator InitAnimation()
    {
        if (animation["init"] != null)
        {
            animation.PlayQueued("init", QueueMode.PlayNow, PlayMode.StopAll);
            yield return new WaitForSeconds(animation["init"].length);
            animation.Stop("init");
        }
        // Raised whether or not an init clip exists.
        if (EndPlayingInitAnimation != null) EndPlayingInitAnimation();
    }

    public override void SecondRun()
    {
        base.SecondRun();
        lastPos = transform.root.position;
        StartCoroutine(InitAnimation());
    }
    // Update is called once per frame
    public override void Update()
    {
        if (characterStatInteraction.mLifeStats.IsDead) return;
        if (!characterWeaponHolder.weaponEquipped) return;
        if (mAttackSet)
        {
            mAttackSet = false;
            animation.CrossFade(AttackAnimationName, 0.3f);
        }
        MovementAnimation();
    }

    public void MovementAnimation()
    {
        // Compares the root position with the one stored last frame: a move of 0.02 units picks
        // walk, while 0.005 picks idle.
        if (Vector3.Magnitude(lastPos - transform.root.position) > 0.01f)
        {
            animation.CrossFade("walk", 0.2f);
        }
        else
        {
            animation.CrossFade("idle", 0.2f);
        }
        lastPos = transform.root.position;
    }
}
