/*
 * Fires attacks while the player holds attack, at most once per weapon delay scaled by agility.
 * LateUpdate starts the cooldown coroutine first and then raises the attack.
 */
using System.Collections;
using UnityEngine;

public class PlayerActionScript : BaseActionScript
{
    protected bool mShootingDelay;

    public override void LateUpdate()
    {
        base.LateUpdate();
        if (this.mLifeStats.IsDead)
        {
            return;
        }
        base.IsAttacking = this.mPlayerInput.Attacking;
        if (this.mPlayerInput.Attacking && !this.mShootingDelay)
        {
            base.StartCoroutine(this.AttackDelay());
            this.SetAttack();
        }
    }

    public override void SecondRun()
    {
        base.SecondRun();
        this.mShootingDelay = false;
    }

    protected IEnumerator AttackDelay()
    {
        this.mShootingDelay = true;
        // The wait is Delay divided by Agility/100; for example, a 0.5 s delay at agility 200
        // waits 0.25 s.
        yield return new WaitForSeconds(this.characterWeaponHolder.UsableWeapon.WeaponInfo.Delay / (this.mBaseStats.Agility / 100f));
        this.mShootingDelay = false;
        yield return null;
    }
}
