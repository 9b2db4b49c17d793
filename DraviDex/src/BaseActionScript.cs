/*
 * Raises OnPreAttack immediately and OnAttack at the end of the current frame through a coroutine.
 * Subclasses decide when SetAttack is called.
 */
using System.Collections;
using UnityEngine;


public class BaseActionScript : BaseComponent
{
    public delegate void Attack();

    public bool IsAttacking;

    public event Attack OnAttack;

    public event Attack OnPreAttack;

    public void SetAttack()
    {
        if (this.OnPreAttack != null)
        {
            this.OnPreAttack();
        }
        base.StartCoroutine(this.AttackWithDelay());
    }

    private IEnumerator AttackWithDelay()
    {
        yield return new WaitForEndOfFrame();
        if (this.OnAttack != null)
        {
            this.OnAttack();
        }
    }
}
