/*
 * Keeps a central static list of live creatures, keyed by their CharacterStatInteraction.
 * AddCreature and RemoveCreature maintain the list and publish the resulting per-role count on
 * CreatureRoleAmountFeed. AddCreature also publishes each new element on CreatureAppearenceFeed
 * and hooks the creature's OnDeath. Lookups by stats, collider, game object, model type or role
 * let other code resolve a hit to a creature. When a death leaves every registered member of a
 * role dead, LevelConclusionListener is told.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using UnityEngine;

public static class CreatureRegistry
{
    public delegate void CreatureDeath(CharacterStatInteraction pCharacterStatInteraction, DeathCause pCause);

    public static event CreatureDeath OnCreatureDeath;

    /// <summary>
    /// The list keeps registration order, so lookups that return the first match favour the
    /// earliest-added creature.
    /// </summary>
    private static List<CreatureRegistryElement> CreatureRegistryElements = new List<CreatureRegistryElement>();

    public static Subject<CreatureRoleAmountTuple> CreatureRoleAmountFeed
    {
        get { return mCreatureRoleAmountFeed; }
    }

    private static Subject<CreatureRoleAmountTuple> mCreatureRoleAmountFeed = new Subject<CreatureRoleAmountTuple>();

    public static Subject<CreatureRegistryElement> CreatureAppearenceFeed
    {
        get { return mCreatureAppearenceFeed; }
    }

    private static Subject<CreatureRegistryElement> mCreatureAppearenceFeed = new Subject<CreatureRegistryElement>();

    /// <summary>
    /// Compares by reference and returns null when the stats were never added or have been removed.
    /// </summary>
    public static CreatureRegistryElement FindByStats(CharacterStatInteraction pStats)
    {
        foreach (CreatureRegistryElement item in CreatureRegistryElements)
        {
            if (item.Stats == pStats)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Scans every collider of every element, so the cost grows with creatures times colliders.
    /// Returns null when the collider belongs to no registered creature.
    /// </summary>
    public static CreatureRegistryElement FindByCollider(Collider pCollider)
    {
        foreach (CreatureRegistryElement item in CreatureRegistryElements)
        {
            for (int index = 0; index < item.Colliders.Length; index++)
            {
                if (item.Colliders[index] == pCollider)
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches pGameObject itself or any of its ancestors, so a hit on any child object of a
    /// registered creature resolves to that creature.
    /// </summary>
    public static CreatureRegistryElement FindByGameObject(GameObject pGameObject)
    {
        foreach (CreatureRegistryElement item in CreatureRegistryElements)
        {
            if (item.GameObject == pGameObject || isChild(pGameObject, item.GameObject))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a new list on each call. The list is empty, not null, when nothing matches, and later
    /// registry changes do not affect it.
    /// </summary>
    public static ICollection<CreatureRegistryElement> FindByModelType(ModelType pModelType)
    {
        return CreatureRegistryElements.Where(item => item.Stats.characterInfo.ModelType == pModelType).ToList();
    }

    public static ICollection<CreatureRegistryElement> FindByRole(CreatureRole pCreatureRole)
    {
        return CreatureRegistryElements.Where(item => item.Stats.characterInfo.CreatureRole == pCreatureRole).ToList();
    }

    /// <summary>
    /// Skips elements whose object is gone or inactive and any that are dead, then picks the one at
    /// the smallest distance. Returns null if none remain.
    /// </summary>
    public static CreatureRegistryElement FindClosestByRole(Vector3 pMeasureFrom, CreatureRole pCreatureRole)
    {
        var enumerable = FindByRole(pCreatureRole);
        if (enumerable == null) return null;

        CreatureRegistryElement mClosest =
            enumerable.Where(
                item => item.GameObject != null && item.GameObject.activeInHierarchy && !item.Stats.mLifeStats.IsDead)
                .OrderBy(item => Vector3.Magnitude(item.GameObject.transform.position - pMeasureFrom))
                .FirstOrDefault();

        return mClosest;
    }

    /// <summary>
    /// Walks upward from pChild, checking pChild itself first. It returns false once it has passed
    /// the root, whose parent is null.
    /// </summary>
    private static bool isChild(GameObject pChild, GameObject pParent)
    {
        Transform mTransform = pChild.transform;
        do
        {
            if (mTransform.gameObject == pParent)
            {
                return true;
            }
            else
            {
                mTransform = mTransform.parent;
            }
        } while (mTransform != null);

        return false;
    }

    /// <summary>
    /// A second call with the same stats returns before anything is published. If Instance yields
    /// null because there are no colliders, the creature is not stored, but the role count is still
    /// published. For example, adding a second Player-role creature publishes Amount 2 with Role
    /// set to Player's int value.
    /// </summary>
    public static void AddCreature(CharacterStatInteraction pCharacterStatInteraction)
    {
        if (FindByStats(pCharacterStatInteraction) != null) return;

        CreatureRegistryElement mCreatureRegistryElement = CreatureRegistryElement.Instance(pCharacterStatInteraction);
        if (mCreatureRegistryElement != null)
        {
            CreatureRegistryElements.Add(mCreatureRegistryElement);
            // Subscribers see the element before its OnDeath handler is attached.
            CreatureAppearenceFeed.OnNext(mCreatureRegistryElement);

            // add event handlers here
            pCharacterStatInteraction.OnDeath += OnDeath;
        }

        ICollection<CreatureRegistryElement> mFindByRole = FindByRole(pCharacterStatInteraction.characterInfo.CreatureRole);
        int mFindByRoleCount = mFindByRole != null ? mFindByRole.Count : 0;

        CreatureRoleAmountFeed.OnNext(
            new CreatureRoleAmountTuple()
            {
                Amount = mFindByRoleCount,
                Role = (int)pCharacterStatInteraction.characterInfo.CreatureRole
            });
    }

    /// <summary>
    /// Unknown stats return at once and no count is published. Colliders are disabled for every
    /// model type except Player, so removed creatures stop colliding while a player's colliders
    /// stay active. The published Amount counts the remaining members of the role.
    /// </summary>
    public static void RemoveCreature(CharacterStatInteraction pCharacterStatInteraction)
    {
        CreatureRegistryElement mCreatureRegistryElement = FindByStats(pCharacterStatInteraction);

        if (mCreatureRegistryElement == null) return;
        CreatureRegistryElements.Remove(mCreatureRegistryElement);
        pCharacterStatInteraction.OnDeath -= OnDeath;

        if (pCharacterStatInteraction.characterInfo.ModelType != ModelType.Player)
        {
            for (int index = 0; index < mCreatureRegistryElement.Colliders.Length; index++)
            {
                if (mCreatureRegistryElement.Colliders[index] != null)
                {
                    mCreatureRegistryElement.Colliders[index].enabled = false;
                }
            }
        }

        ICollection<CreatureRegistryElement> mFindByRole = FindByRole(pCharacterStatInteraction.characterInfo.CreatureRole);
        int mFindByRoleCount = mFindByRole != null ? mFindByRole.Count : 0;

        CreatureRoleAmountFeed.OnNext(
            new CreatureRoleAmountTuple()
            {
                Amount = mFindByRoleCount,
                Role = (int)pCharacterStatInteraction.characterInfo.CreatureRole
            });
    }

    /// <summary>
    /// Notifies OnCreatureDeath subscribers first, then checks the dead creature's role. All is
    /// true for an empty list, so a role with no registered members also counts as all dead.
    /// </summary>
    public static void OnDeath(CharacterStatInteraction pCharacterStatInteraction, DeathCause pCause)
    {
        if (OnCreatureDeath != null)
        {
            OnCreatureDeath(pCharacterStatInteraction, pCause);
        }

        if (AllOfRoleDeadOrNotPresent(pCharacterStatInteraction.characterInfo.CreatureRole))
        {
            LevelConclusionListener.AllOfModelTypeKilled(pCharacterStatInteraction.characterInfo.CreatureRole);
        }
    }

    private static bool AllOfModelTypeDeadOrNotPresent(ModelType pModelType)
    {
        return FindByModelType(pModelType).All(item => item.Stats.mLifeStats.IsDead);
    }

    private static bool AllOfRoleDeadOrNotPresent(CreatureRole pRole)
    {
        return FindByRole(pRole).All(item => item.Stats.mLifeStats.IsDead);
    }

    /// <summary>
    /// Only empties the list. Death handlers attached in AddCreature stay hooked, and no count is
    /// published.
    /// </summary>
    public static void ClearRegistry()
    {
        CreatureRegistryElements.Clear();
    }
}
