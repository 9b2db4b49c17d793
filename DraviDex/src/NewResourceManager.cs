/*
 * Acts as the scene's lookup point for game resources, indexing the ResourceLoaderBase components
 * found under its GameObject by the ResourceType in each loader's Config. Awake also registers it
 * with StaticResourceManager and fetches IPerkOperations. Each getter or spawner picks one loader
 * through GetByType, delegates to it and casts the result to GameObject or AudioClip. Weapon
 * prefabs are built separately from a WeaponInfo list loaded once from Resources. Sounds are
 * looked up by lowercased key in the short or long audio loaders' storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using UnityEngine;

public class NewResourceManager : MonoBehaviour, IResourceManager
{
    /// <summary>
    /// Pairs one ResourceType with the loader that serves it; GetByType searches a list of these in
    /// order.
    /// </summary>
    [Serializable]
    public class ResourceComponentNode
    {
        [SerializeField]
        public ResourceType resourceType;

        [SerializeField]
        public ResourceLoaderBase resourceLoaderBase;
    }

    /// <summary>
    /// Awake appends to this list, so entries set in the Inspector stay ahead of the appended ones.
    /// GetByType returns the first node whose type matches, so a later node with the same type is
    /// never reached.
    /// </summary>
    public List<ResourceComponentNode> Nodes = new List<ResourceComponentNode>();

    /// <summary>
    /// Stays null until WeaponInfos is first read.
    /// </summary>
    private List<WeaponInfo> mWeaponInfos;

    private IPerkOperations PerkOperations;

    /// <summary>
    /// On first access, loads the WeaponInfoHolder asset from a Resources folder and caches its
    /// list. Later reads return the cached list without touching Resources again.
    /// </summary>
    public List<WeaponInfo> WeaponInfos
    {
        get
        {
            if (mWeaponInfos == null)
            {
                var lWeaponInfoHolderObject = Resources.Load("WeaponInfoHolder", typeof(WeaponInfoHolder));
                var lWeaponInfoHolder = lWeaponInfoHolderObject as WeaponInfoHolder;
                mWeaponInfos = lWeaponInfoHolder.WeaponInfos;
                return mWeaponInfos;
            }
            return mWeaponInfos;
        }
    }

    /// <summary>
    /// Running in Awake puts the loader index and the registration in place before any Start
    /// method, including PreInstantiator's coroutine.
    /// </summary>
    private void Awake()
    {
        PerkOperations = UNinja.UKernel.Locator.Get<IPerkOperations>();
        // Caps the frame rate at 60 for the whole application, not only for this component.
        Application.targetFrameRate = 60;
        StaticResourceManager.RegisterManager(this);
        var lResourceLoaderBaseChildren = gameObject.GetComponentsInChildren<ResourceLoaderBase>();
        foreach (var lResourceLoaderBase in lResourceLoaderBaseChildren)
        {
            // The node's type comes from the loader's own Config, so a loader can only be found
            // under the type set on it.
            var lResourceComponentNode = new ResourceComponentNode { resourceLoaderBase = lResourceLoaderBase, resourceType = lResourceLoaderBase.Config.ResourceType };
            Nodes.Add(lResourceComponentNode);
        }
    }

    /// <summary>
    /// Returns null when no loader of the type was indexed in Awake.
    /// </summary>
    private ResourceComponentNode GetByType(ResourceType pResourceType)
    {
        return Nodes.FirstOrDefault(item => item.resourceType == pResourceType);
    }

    public GameObject GetWeaponPrefab(string pCharacterName, string pWeaponName)
    {
        // Names are compared case-insensitively, e.g. "Knight" and "SWORD" match an entry stored
        // as "knight" and "sword". A miss logs and returns null.
        var lWeaponInfo = WeaponInfos.FirstOrDefault(item => item.CharacterName.ToLower() == pCharacterName.ToLower() && item.WeaponName.ToLower() == pWeaponName.ToLower());
        if (lWeaponInfo == null)
        {
            Debug.Log("Did not find weaponinfo for character " + pCharacterName + " weapon " + pWeaponName);
            return null;
        }
        // Builds a fresh empty GameObject instead of instantiating a stored prefab. Its behaviour
        // comes from the component added for WeaponType, and that component is initialized from
        // the same WeaponInfo.
        var lWeapon = new GameObject("WEAPON");
        switch (lWeaponInfo.WeaponType)
        {
            case WeaponType.Mechanical :
                var lMechWeapon = lWeapon.AddComponent<MechanicalWeaponComponent>();
                lMechWeapon.Initialize(lWeaponInfo);
                break;
            case WeaponType.Melee :
                var lMeleeWeapon = lWeapon.AddComponent<MeleeWeaponComponent>();
                lMeleeWeapon.Initialize(lWeaponInfo);
                break;
            case WeaponType.DiscreteParticle :
                var lDiscreteParticleWeapon = lWeapon.AddComponent<DiscreteParticleWeaponComponent>();
                lDiscreteParticleWeapon.Initialize(lWeaponInfo);
                break;
            case WeaponType.ConstantParticle :
                var lConstantParticleWeapon = lWeapon.AddComponent<ConstantParticleWeaponComponent>();
                lConstantParticleWeapon.Initialize(lWeaponInfo);
                break;
            default :
                throw new ArgumentOutOfRangeException();
        }

        return lWeapon;
    }

    /// <summary>
    /// Unlike GetWeaponPrefab, this compares CharacterName exactly, so case must match. It returns
    /// an empty list when nothing matches.
    /// </summary>
    public List<WeaponInfo> CharacterWeaponInfos(string pCharacterName)
    {
        return WeaponInfos.Where(item => item.CharacterName == pCharacterName).ToList();
    }

    public GameObject GetWeaponDamagingElement(string pWeaponName)
    {
        return (GameObject)GetByType(ResourceType.WeaponDamagingElements).resourceLoaderBase.GetResource(pWeaponName.ToLower());
    }

    public GameObject GetWeaponModel(string pWeaponName)
    {
        return (GameObject)GetByType(ResourceType.WeaponModels).resourceLoaderBase.GetResource(pWeaponName);
    }

    public GameObject GetCharacterModel(string pCharacterName)
    {
        return (GameObject)GetByType(ResourceType.CharacterModels).resourceLoaderBase.GetResource(pCharacterName);
    }

    /// <summary>
    /// Chooses among short clips whose key contains both "attack" and the lowercased weapon name,
    /// e.g. "Axe" matches a key like "axe attack 1". The chosen key is then resolved through
    /// ShortAudioByName.
    /// </summary>
    public AudioClip WeaponSound(string pWeaponName)
    {
        var lSoundClip = StorageContaining(new List<string> { "attack", pWeaponName.ToLower() });
        return lSoundClip == null ? null : ShortAudioByName(lSoundClip.Key);
    }

    public void SpawnPerk(CharacterStatInteraction pCharacterStatInteraction)
    {
        // IPerkOperations decides which perk, if any, this character drops. A null name spawns
        // nothing.
        var lPerkName = PerkNameByStats(pCharacterStatInteraction);
        if (lPerkName != null)
            GetByType(ResourceType.Perks).resourceLoaderBase.Spawn(lPerkName, pCharacterStatInteraction.transform.position, pCharacterStatInteraction.transform.rotation);
    }

    public void SpawnSkull(CharacterStatInteraction pCharacterStatInteraction)
    {
        // Spawns the Perks loader's "skull" entry at the character's position and rotation, then
        // rolls its value.
        var lSkull = (GameObject)GetByType(ResourceType.Perks).resourceLoaderBase.Spawn("skull", pCharacterStatInteraction.transform.position, pCharacterStatInteraction.transform.rotation);
        SetSkullValue(lSkull, pCharacterStatInteraction);
    }

    public GameObject SpawnCharacter(string pCharacterName, Vector3 pPosition, Quaternion pRotation)
    {
        // Returns null when no CharacterModels loader exists. The loader itself returns null for
        // an empty or unknown name.
        var lCharacterModelResourceData = GetByType(ResourceType.CharacterModels);
        if (lCharacterModelResourceData == null)
            return null;

        return (GameObject)lCharacterModelResourceData.resourceLoaderBase.Spawn(pCharacterName, pPosition, pRotation);
    }

    public GameObject SpawnCharacter(GameObject pCharacter, Vector3 pPosition, Quaternion pRotation)
    {
        // On first use, the loader stores pCharacter under its lowercased name, so later spawns by
        // that name reuse the stored prefab.
        return (GameObject)GetByType(ResourceType.CharacterModels).resourceLoaderBase.Spawn(pCharacter, pPosition, pRotation);
    }

    public GameObject SpawnDamagingElement(string weaponName, Vector3 position, Quaternion rotation)
    {
        return (GameObject)GetByType(ResourceType.WeaponDamagingElements).resourceLoaderBase.Spawn(weaponName, position, rotation);
    }


    public GameObject SpawnCharacterEffect(string pEffectName, Vector3 pPosition, Quaternion pRotation)
    {
        return (GameObject)GetByType(ResourceType.CharacterEffects).resourceLoaderBase.Spawn(pEffectName, pPosition, pRotation);
    }

    private string PerkNameByStats(CharacterStatInteraction pCharacterStatInteraction)
    {
       return PerkOperations.PerkName(pCharacterStatInteraction);
    }

    private void SetSkullValue(GameObject pSkull, CharacterStatInteraction pCharacterStatInteraction)
    {
        var lPerkHolder = pSkull.GetComponent<PerkHolder>();
        // Skulls without a PerkHolder keep their value unchanged.
        if (lPerkHolder == null) return;
        // With integer arguments, Random.Range excludes its upper bound, so adding one makes
        // MaxSkullValue itself reachable. For example, 3 and 5 give 3, 4 or 5.
        lPerkHolder.perkInfo.PerkEffectValue = UnityEngine.Random.Range(pCharacterStatInteraction.characterInfo.MinSkullValue, (pCharacterStatInteraction.characterInfo.MaxSkullValue + 1));
    }

    /// <summary>
    /// Reads the ShortAudioClips storage directly instead of going through GetResource, so a miss
    /// returns null without logging. The name is lowercased to match stored keys.
    /// </summary>
    private AudioClip ShortAudioByName(string pName)
    {
        var lAudioStorage = GetByType(ResourceType.ShortAudioClips).resourceLoaderBase.ObjectStorage;
        var lClip = lAudioStorage.FirstOrDefault(item => item.Key == pName.ToLower());
        return lClip == null ? null : (AudioClip)lClip.LoadedObject;
    }

    /// <summary>
    /// Same lookup as ShortAudioByName, but against the LongAudioClips loader; MusicByName uses it.
    /// </summary>
    private AudioClip LongAudioByName(string pName)
    {
        var lAudioStorage = GetByType(ResourceType.LongAudioClips).resourceLoaderBase.ObjectStorage;
        var lClip = lAudioStorage.FirstOrDefault(item => item.Key == pName.ToLower());
        return lClip == null ? null : (AudioClip)lClip.LoadedObject;
    }

    /// <summary>
    /// Keeps short audio entries whose key contains every given fragment, lowercased. Because the
    /// loader's adding methods store keys lowercased, the test ignores case.
    /// </summary>
    private LoadedResource StorageContaining(List<string> pOccurances)
    {
        var lAudioStorage = GetByType(ResourceType.ShortAudioClips).resourceLoaderBase.ObjectStorage;
        var lResults = lAudioStorage.Where(item => pOccurances.All(occurance => item.Key.Contains(occurance.ToLower())));
        return lResults.ToList().GetRandom();
    }

    public AudioClip AttackSound(BaseComponent baseComponent)
    {
        return ShortAudioByName(baseComponent.characterWeaponHolder.UsableWeapon.WeaponInfo.WeaponSoundName);
    }

    public AudioClip PerkSound(PerkEffectType perkEffectType)
    {
        // The key is built from the enum name, e.g. a value named Speed looks up "perk speed".
        return ShortAudioByName("Perk " + perkEffectType.ToString());
    }

    public AudioClip DeathSound(BaseComponent pBaseComponent)
    {
        return ShortAudioByName(pBaseComponent.modelSoundManager.characterDeathSound);
    }

    public AudioClip ShortSoundByName(string pName)
    {
        return ShortAudioByName(pName);
    }

    public AudioClip MusicByName(string pName)
    {
        return LongAudioByName(pName);
    }

    /// <summary>
    /// Always returns null.
    /// </summary>
    public AudioClip Footsteps()
    {
        return null;
    }

    /// <summary>
    /// When pAll is set, pResourceName is ignored and pResourceAmount copies are prepared for every
    /// stored resource of that type. Otherwise only the named resource is prepared.
    /// </summary>
    public void PreInstantiate(ResourceType pResourceType, string pResourceName, bool pAll, int pResourceAmount)
    {
        ResourceComponentNode lResourceNode = GetByType(pResourceType);
        if (pAll)
            lResourceNode.resourceLoaderBase.PreInstantiate(pResourceAmount);
        else
            lResourceNode.resourceLoaderBase.PreInstantiate(pResourceName, pResourceAmount); 
    }

    public void AddResource(ResourceType pResourceType, string pResourceName, UnityEngine.Object pResource)
    {
        ResourceComponentNode lResourceNode = GetByType(pResourceType);
        // Passing true marks the entry FreeOnLevelChange, so it leaves storage on the next level
        // load. If the key already exists, the first stored object is kept.
        lResourceNode.resourceLoaderBase.AddResourceToStorage(pResource, pResourceName, true);
    }

    public void LoadingRequest(ResourceLoadRequest pRequest)
    {
        ResourceComponentNode lResourceNode = GetByType(pRequest.resourceType);
        // Requests for a type with no loader are ignored.
        if (lResourceNode != null)
            lResourceNode.resourceLoaderBase.LoadResource(pRequest);
    }

    public void UnloadFromStorage(ResourceType pResourceType, string pResourceName)
    {
        ResourceComponentNode lResourceNode = GetByType(pResourceType);
        // Removes the pooled copies and the storage entry for the name from that type's loader.
        lResourceNode.resourceLoaderBase.UnloadFromStorage(pResourceName);
    }
}
