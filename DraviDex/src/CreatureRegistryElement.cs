/*
 * Wraps a creature's stats, game object and colliders for the registry. Instance enables every
 * collider found on the creature and its active children, and refuses creatures that have none.
 * Each element takes a sequential ID from a shared static counter.
 */
using UnityEngine;
using Object = System.Object;

public class CreatureRoleAmountTuple
{
    public int Role;
    public int Amount;

    public CreatureRoleAmountTuple()
    {
    }
}

public class CreatureRegistryElement
{
    private CreatureRegistryElement(CharacterStatInteraction pStats, Collider[] pColliders)
    {
        Stats = pStats;
        GameObject = pStats.gameObject;
        Colliders = pColliders;

        // The static counter starts at 0, so the first element gets ID 0 and the next gets 1.
        ID = IDs++;
    }

    public static int IDs { get; private set; }

    public int ID { get; private set; }

    public Collider[] Colliders { get; private set; }

    public CharacterStatInteraction Stats { get; private set; }

    public GameObject GameObject { get; private set; }

    public static CreatureRegistryElement Instance(CharacterStatInteraction pStats)
    {
        Collider[] mCreatureColliders = GetCreatureColliders(pStats.transform);
        for (int index = 0; index < mCreatureColliders.Length; index++)
        {
            mCreatureColliders[index].enabled = true;
        }

        if (mCreatureColliders.Length > 0)
        {
            return new CreatureRegistryElement(pStats, mCreatureColliders);
        }
        Debug.LogError("No colliders found on Creature " + pStats.transform.root.gameObject);
        return null;
    }

    /// <summary>
    /// By default Unity's GetComponentsInChildren includes the object's own colliders but skips
    /// those on inactive children.
    /// </summary>
    public static Collider[] GetCreatureColliders(Transform pCreatureTransform)
    {
        return pCreatureTransform.GetComponentsInChildren<Collider>();
    }
}
