/*
 * Weapon with one persistent particle object attached at the particle source. The object emits
 * only while the owner is attacking. `PostInitialization` creates it once `Root` is known,
 * `LateUpdate` switches emission every frame, and `Attack` only turns the object to face the
 * owner's direction.
 */
using UnityEngine;

[RequireEditor(typeof(ConstantParticleWeaponComponent))]
public class ConstantParticleWeaponComponent : AbstractWeaponComponent
{

    [ViewField]
    private DamagingElement mDamagingElementComponent;

    public override void Attack(CharacterStatInteraction pCharacterStatInteraction)
	{
        DamagingElement.transform.rotation = Root.transform.rotation;
	}

    private void LateUpdate()
    {
        // Both are null until `PostInitialization` has run, so nothing is toggled before setup.
        if (mDamagingElementComponent == null || Root == null)
        {
            return;
        }

        if (Root.mBaseActionScript.IsAttacking)
        {
            mDamagingElementComponent.particleEmitter.emit = true;
        }
        else
        {
            mDamagingElementComponent.particleEmitter.emit = false;
        }
    }

    public override void PostInitialization()
    {
        // Fetches the template first; the next statement replaces it with an instance parented at
        // the particle source.
        DamagingElement = StaticResourceManager.ResourceManager.GetWeaponDamagingElement(WeaponInfo.WeaponName);


        DamagingElement =
            Instantiate(DamagingElement, mWeaponParticleSource.position, Root.transform.rotation) as GameObject;
        DamagingElement.transform.parent = mWeaponParticleSource;
        DamagingElement.transform.localPosition = new Vector3(0, 0, 0);

        mDamagingElementComponent = DamagingElement.GetComponentInChildren<DamagingElement>();
        // Links the element back to this weapon and to the owner's stats, so damage is applied on
        // the owner's behalf.
        mDamagingElementComponent.usableWeapon = this;
        mDamagingElementComponent.StatInteraction = Root.characterStatInteraction;
    }
}
