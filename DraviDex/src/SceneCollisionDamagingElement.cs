using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class SceneCollisionDamagingElement : SceneDamagingElement {

    MeshCollider mMeshCollider;

    void Awake()
    {
      
        if (sceneDamagerType == SceneDamagerType.Spikes)
        {
            AddCollider();
        }

        // Set after the collider is added, on the rigidbody that `RequireComponent` guarantees.
        rigidbody.freezeRotation = true;
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;
    }

    public void AddCollider()
    {
        SkinnedMeshRenderer skinnedMeshRenderer = transform.root.GetComponentInChildren<SkinnedMeshRenderer>();
        if (skinnedMeshRenderer == null)
        {
            return;
        }

        Mesh mesh = skinnedMeshRenderer.sharedMesh;

        if (mesh == null)
        {
            return;
        }

        BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
        // Bounds extents are half-sizes, so they are doubled; extents of (1, 0.5, 2) give a box of
        // size (2, 1, 4).
        boxCollider.size = new Vector3(mesh.bounds.extents.x * 2f, mesh.bounds.extents.y * 2f, mesh.bounds.extents.z * 2f);
        boxCollider.isTrigger = true;
    }

    public void OnTriggerEnter(Collider pCollider)
    {
       StaticLifeInteraction.SceneDealDamage(-1, sceneDamagerType, pCollider, DamagedTypes, Damage);
    }
}
