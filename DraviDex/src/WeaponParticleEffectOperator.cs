/*
 * Each time the object is enabled, it emits one burst from the ParticleEmitter on the same
 * GameObject.
 */
using UnityEngine;

public class WeaponParticleEffectOperator : MonoBehaviour
{
    public enum ParticleEffectType
    {
        None,
        Projectile,
        Flash
    }

    public WeaponParticleOpertorMaster Root;
    public ParticleEffectType particleEffectType;

    private ParticleEmitter mParticleEmitter;

    public ParticleEmitter particleEmitter
    {
        get
        {
            // Looks the component up on first access and caches it for later reads.
            return mParticleEmitter != null
                ? mParticleEmitter
                : mParticleEmitter = gameObject.GetComponent<ParticleEmitter>();
        }
    }

    void OnEnable()
    {
        // The getter runs before the argument is read, so mParticleEmitter is already filled here.
        // minEmission is truncated to an int.
        particleEmitter.Emit((int) mParticleEmitter.minEmission);
    }
}
