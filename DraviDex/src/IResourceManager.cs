using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resources are found by type and name. The spawn methods create objects in the currently loaded
/// scene.
/// </summary>
public interface IResourceManager
{
    /// <summary>
    /// The prefab lookup takes both names, so a weapon name alone does not pick the prefab.
    /// </summary>
    GameObject GetWeaponPrefab(string pCharacterName, string pWeaponName);

    /// <summary>
    /// Weapon data for one character, looked up by its name.
    /// </summary>
    List<WeaponInfo> CharacterWeaponInfos(string pCharacterName);

    /// <summary>
    /// Damaging elements and models are looked up by weapon name alone, unlike prefabs.
    /// </summary>
    GameObject GetWeaponDamagingElement(string pWeaponName);

    GameObject GetWeaponModel(string pWeaponName);

    /// <summary>
    /// Returns only the model. SpawnCharacter is what places a character in the scene.
    /// </summary>
    GameObject GetCharacterModel(string pCharacterName);

    /// <summary>
    /// Loads footsteps AudioClip
    /// </summary>
    AudioClip Footsteps();

    /// <summary>
    /// Loads AudioClip for weapons sound by name of the weapon.
    /// </summary>
    /// <param name="pWeaponName">Weapon name.</param>
    /// <returns>Instance of loaded AudioClip.</returns>
    AudioClip WeaponSound(string pWeaponName);

    /// <summary>
    /// Spawn perk object in currently loaded scene depending on the info.
    /// </summary>
    /// <param name="pCharacterStatInteraction">Character to which perk will be applied to.</param>
    void SpawnPerk(CharacterStatInteraction pCharacterStatInteraction);

    /// <summary>
    /// Skull counterpart of SpawnPerk, taking the same character argument.
    /// </summary>
    void SpawnSkull(CharacterStatInteraction pCharacterStatInteraction);

    /// <summary>
    /// Spawns current CharacterInfo in the current scene. Changes name of the spawned to "Player".
    /// </summary>
    /// <param name="pCharacterName">Character name to setup</param>
    /// <param name="pPosition">Position character will be seting up at</param>
    /// <param name="pRotation">Rotation character will be setting up at</param>
    /// <returns>Character spawned in the scene.</returns>
    GameObject SpawnCharacter(string pCharacterName, Vector3 pPosition, Quaternion pRotation);

    /// <summary>
    /// Spawns any gameObject of entity role in the specific position and rotation.
    /// </summary>
    /// <param name="pCharacter">Character object to be spawned</param>
    /// <param name="pPosition">Position to spawn at</param>
    /// <param name="pRotation">Rotation to spawn at</param>
    /// <returns>Character spawned in the scene.</returns>
    GameObject SpawnCharacter(GameObject pCharacter, Vector3 pPosition, Quaternion pRotation);

    /// <summary>
    /// Spawns weapon damaging element by name with offset
    /// </summary>
    /// <param name="weaponName">Name of the weapon</param>
    /// <param name="position">Position of the object</param>
    /// <param name="rotation">Rotation of the object</param>
    GameObject SpawnDamagingElement(string weaponName, Vector3 position, Quaternion rotation);

    /// <summary>
    /// Spawns character effect.
    /// </summary>
    /// <param name="pEffectName">Effect name to spawn.</param>
    /// <param name="pPosition">Position of the object</param>
    /// <param name="pRotation">Rotation of the object</param>
    /// <returns>Character effect which was spawned</returns>
    GameObject SpawnCharacterEffect(string pEffectName, Vector3 pPosition, Quaternion pRotation);

    /// <summary>
    /// Attack and death sounds are picked from the component, and perk sounds from the effect type.
    /// </summary>
    AudioClip AttackSound(BaseComponent baseComponent);

    AudioClip PerkSound(PerkEffectType perkEffectType);

    AudioClip DeathSound(BaseComponent pBaseComponent);
    /// <summary>
    /// Load AudioClip from ShortAudioClips bundle by name
    /// </summary>
    AudioClip ShortSoundByName(string pName);
    /// <summary>
    /// Loads AudioClip for music by name
    /// </summary>
    /// <param name="pName">Music track name to be loaded</param>
    /// <returns>Instantiated audio clip</returns>
    AudioClip MusicByName(string pName);

    /// <summary>
    /// Preloads object to the specific layer. 
    /// </summary>
    /// <param name="pResourceType">Resource's object type</param>
    /// <param name="pResourceName">Name of the object or objects in the bundle</param>
    /// <param name="pAll">Is all objects will be preloaded or only one given by resource name</param>
    /// <param name="pResourceAmount">If pAll is true, define resource amount</param>
    void PreInstantiate(ResourceType pResourceType, string pResourceName, bool pAll, int pResourceAmount);

    /// <summary>
    /// Puts objects to resource manager storage.
    /// </summary>
    /// <param name="pResourceType">Resource's object type</param>
    /// <param name="pResourceName">Name of the object or objects in the bundle</param>
    /// <param name="pResource">Resource to add to storage</param>
    void AddResource(ResourceType pResourceType, string pResourceName, Object pResource);

    /// <summary>
    /// Creates a request with specified loading importance
    /// </summary>
    void LoadingRequest(ResourceLoadRequest pRequest);

    /// <summary>
    /// Removes assets connected to the specific resource from memory and ResourceManager
    /// </summary>
    void UnloadFromStorage(ResourceType pResourceType, string pResourceName);
}
