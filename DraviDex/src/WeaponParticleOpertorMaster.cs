/*
 * Each time the object is enabled, it waits TimeToLife seconds and then destroys its GameObject
 * through DynamicObject.Destroy.
 */
using System.Collections;
using UnityEngine;

public class WeaponParticleOpertorMaster : MonoBehaviour
{
    public float TimeToLife;

    void OnEnable()
    {
        StartCoroutine(Destroyer());
    }

    IEnumerator Destroyer()
    {
        yield return new WaitForSeconds(TimeToLife);
        DynamicObject.Destroy(gameObject);
    }
}
