/*
 * Base for objects that carry damage away from a weapon. Each holds the attacker's stats, a damage
 * and range value, and the weapon that fired it. `Prepare` fills in stats, damage and range, and
 * `Shoot` records the weapon. `CollisionEffect` spawns each listed particle prefab above an object
 * tagged "Mob" and frees the prefab's children so they emit on their own.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamagingElement : MonoBehaviour
{
    public CharacterStatInteraction StatInteraction;
    public List<GameObject> ParticlesOnCollision;

    public float mDamage;
    public float mRange;

    public AbstractWeaponComponent usableWeapon;

    public virtual void Shoot(AbstractWeaponComponent pUsableWeapon)
    {
        usableWeapon = pUsableWeapon;
    }

    protected void CollisionEffect(GameObject pGameObject)
    {
        if (pGameObject.tag == "Mob")
        {
            foreach (var collisionParticle in ParticlesOnCollision)
            {
                var instance = (GameObject)Instantiate(collisionParticle, new Vector3(pGameObject.transform.position.x, pGameObject.transform.position.y, pGameObject.transform.position.z), Random.rotation);
                // Lifts the effect 2 units above the hit object's position.
                instance.transform.position = new Vector3(instance.transform.position.x, instance.transform.position.y + 2, instance.transform.position.z);

                // Runs backwards because unparenting a child removes it from the list and shifts
                // the indices of the later children.
                for (int i = instance.transform.GetChildCount() - 1; i >= 0; i--)
                {
                    var child = instance.transform.GetChild(i);
                    child.transform.parent = null;
                    child.particleEmitter.emit = true;
                }
            }
        }
    }

    public void Prepare(CharacterStatInteraction pMyStats, float pDamage, float pRange)
    {
        StatInteraction = pMyStats;
        mDamage = pDamage;
        mRange = pRange;
    }

}
