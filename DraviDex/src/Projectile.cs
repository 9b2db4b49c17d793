/*
 * Projectile that plays a start sound and releases a start particle when it starts. On its first
 * collision it plays an end sound at the hit point, releases a collision particle and destroys its
 * whole root hierarchy. The particle objects are unparented before the destroy so they outlive the
 * projectile.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Projectile : MonoBehaviour
{
	public AudioClip StartSound;
	public AudioClip EndSound;

    public AudioSource audioSource;

    public float Damage;

    public GameObject ParticleOnStart;
    public GameObject ParticleOnCollision;

    void Awake()
    {
        // `RequireComponent` ensures an `AudioSource` exists to fetch here.
        audioSource = gameObject.audio;
    }

	void Start ()
	{
	    if (StartSound != null)
	    {
            audioSource.PlayOneShot(StartSound);
        }
        // Unparented so the effect stays where it was spawned instead of travelling with the
        // projectile.
        ParticleOnStart.transform.parent = null;
        ParticleOnStart.particleEmitter.emit = true;
	}

    public void OnCollisionEnter(Collision pCollision)
    {
        Debug.Log("Collided with " + pCollision.gameObject);
        if (EndSound != null)
        {
            // Played from its own object at the hit point, as the projectile is destroyed below.
            AudioSource.PlayClipAtPoint(EndSound, transform.position, audioSource.volume);
        }
        ParticleOnCollision.transform.parent = null;
        ParticleOnCollision.particleEmitter.emit = true;

        var root = pCollision.gameObject.transform.root;
        Debug.Log("Transform root is " +root);

        // Destroys the topmost object of the hierarchy, not just the object holding this script.
        Destroy(gameObject.transform.root.gameObject);
    }

}
