using UnityEngine;

/// <summary>
/// Particle-based damaging element. `Shoot` detaches and starts its start particle, and each
/// particle collision deals damage using the stored stats and the firing weapon's info. `Shoot`
/// therefore has to run before any collision so that `usableWeapon` is set.
/// </summary>
public class ParticleDamagingElement : DamagingElement
{
    public GameObject ParticleOnStart;
    
    public override void Shoot(AbstractWeaponComponent pWeapon)
    {
        base.Shoot(pWeapon);
        if (ParticleOnStart != null)
        {
            ParticleOnStart.transform.parent = null;
            ParticleOnStart.particleEmitter.emit = true;
        }
    }

    public void OnParticleCollision(GameObject pGameObject)
    {
        StaticLifeInteraction.DealDamage(StatInteraction, pGameObject, usableWeapon.WeaponInfo);
    }
}
