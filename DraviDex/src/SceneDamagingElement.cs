using System.Collections.Generic;
using UnityEngine;

/*
 * For those damaging elements that DO NOT come from the player but rather from the enviroment it self.
 */

public class SceneDamagingElement : MonoBehaviour
{

    public SceneDamagerType sceneDamagerType;
    public float Damage;
    /// <summary>
    /// Character kinds this hazard damages, passed on to SceneDealDamage.
    /// </summary>
    public List<ModelType> DamagedTypes = new List<ModelType>();


}
