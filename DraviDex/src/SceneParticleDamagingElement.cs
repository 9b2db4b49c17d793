using UnityEngine;

/// <summary>
/// Environment damager that passes its damage type, `DamagedTypes` and `Damage` to
/// `SceneDealDamage` for any object its particles hit.
/// </summary>
public class SceneParticleDamagingElement : SceneDamagingElement {

   public void OnParticleCollision(GameObject pGameObject)
   {
       StaticLifeInteraction.SceneDealDamage(-1, sceneDamagerType, pGameObject, DamagedTypes, Damage);
   }
}
