/*
 * Equips a character with one weapon object at a time. `ChangeWeapon` tears down the old weapon
 * and fetches a prefab by character and weapon name. It parents the prefab under the holder
 * transform, copies the character's layer onto it and marks it equipped. It then hands itself to
 * the weapon as root and raises `WeaponChanging`. Players take their primary weapon from the
 * equipment proxy in `SecondRun` and follow its later changes; mobs get "Bare" in `FirstRun`. The
 * cached weapon component and damage slot are cleared on each change, and the proxy subscription
 * is dropped when the component is disabled.
 */
using System.Reactive.Disposables;
using UnityEngine;
using System.Linq;
using Ninject;
using BRARIMEX.Reactive.Extensions;
using UNinja;

public class CharacterWeaponHolder : BaseComponent
{
    /// <summary>
    /// Stays false during a change and after a failed one, which makes `UsableWeapon` return null
    /// and `WeaponName` return empty.
    /// </summary>
    public bool weaponEquipped;
    private AbstractWeaponComponent usableWeapon;

    
    private string mWeaponName;

    public delegate void WeaponChange (string pWeaponName);

    public event WeaponChange WeaponChanging;

    public AbstractWeaponComponent UsableWeapon
    {
        get
        {

            if (!weaponEquipped)
            {
                return null;
            }

            if (usableWeapon == null)
            {
                // Looked up once among the weapon object's children and cached until the next
                // `ChangeWeapon` clears it.
                usableWeapon = (AbstractWeaponComponent)WeaponGameObject.GetComponentInChildren(typeof(AbstractWeaponComponent));

                if (usableWeapon == null)
                {
                    Debug.LogError("Weapon not found");
                    return null;
                }
            }
            return usableWeapon;
        }
    }

    public string WeaponName
    {
        get
        {
            if (!weaponEquipped)
            {
                return string.Empty;
            }
            return UsableWeapon.WeaponInfo.WeaponName.ToLower();
        }
    }
    private Transform mDamagingElement;

    public Transform DamagingElementSource
    {
        // Cached as the first transform tagged "DamageSlot" in the weapon, searching from the
        // weapon root down; if none is tagged, the weapon root itself is used.
        get { return mDamagingElement ?? (mDamagingElement = UsableWeapon.GameObject.transform.GetComponentsInChildren<Transform>().FirstOrDefault(item => item.tag == "DamageSlot") ?? UsableWeapon.GameObject.transform); }
    }

    private Transform mWeaponHolderTransform;

    public Transform WeaponHolderTransform
    {
        get
        {
            // Uses the model's `WeaponHolder` attribute when present, otherwise the character's
            // own transform.
            return attributeHolder.GetAttribute(ModelAttributeType.WeaponHolder) ?? transform;
        }
    }

    private GameObject mWeaponGameObject;

    /// <summary>
    /// Assigning a new `Disposable` disposes the previous one, so at most one proxy subscription is
    /// live.
    /// </summary>
    private readonly SerialDisposable mEquipmentEventHandle = new SerialDisposable();

    public GameObject WeaponGameObject
    {
        get
        {
            if (mWeaponGameObject == null)
            {
                // Only logs; callers still receive null.
                Debug.LogError("No Weapon GameObject set");
            }
            return mWeaponGameObject;
        }
        set
        {
            mWeaponGameObject = value;
        }
    }



    private IEquipmentProxy mEquipmentProxy;

    public void ChangeWeapon (string pWeaponName)
    {
        // An inactive character or an empty name leaves the current weapon untouched.
        if (!gameObject.activeInHierarchy || string.IsNullOrEmpty(pWeaponName))
        {
            return;
        }

        // Cleared before teardown so that, if no prefab is found below, the character reports no
        // weapon.
        weaponEquipped = false;

        // Old children are deleted only when a separate holder exists, so the character's own
        // children are never destroyed; without one only the old weapon goes.
        if (WeaponHolderTransform != transform)
        {
            DeleteChildren(WeaponHolderTransform);
        }
        else if (mWeaponGameObject != null)
        {
            Destroy(mWeaponGameObject);
        }
        // Reset so the lazy getters search the new weapon rather than returning parts of the
        // destroyed one.
        usableWeapon = null;
        mDamagingElement = null;
        mWeaponGameObject = null;

        var weaponGameObject = StaticResourceManager.ResourceManager.GetWeaponPrefab(characterStatInteraction.characterInfo.CharacterName, pWeaponName);
        if (weaponGameObject == null)
        {
            Debug.Log("No weapon found for " + characterStatInteraction.characterInfo.CharacterName + " " + pWeaponName);
            // The character is left unarmed here, with `weaponEquipped` still false.
            return;
        }
        WeaponGameObject = weaponGameObject;

        WeaponGameObject.transform.parent = WeaponHolderTransform;
        WeaponGameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        WeaponGameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        WeaponGameObject.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

        var transforms = WeaponGameObject.GetComponentsInChildren<Transform>();

        // Gives every part of the weapon the character's layer.
        foreach (var partTransform in transforms)
        {
            partTransform.gameObject.layer = gameObject.layer;
        }

        WeaponGameObject.layer = gameObject.layer;

        weaponEquipped = true;

        // Must follow `weaponEquipped = true`, since `UsableWeapon` returns null before that;
        // `SetRoot` triggers the weapon's `PostInitialization`.
        UsableWeapon.SetRoot(this);

        if (WeaponChanging != null)
        {
            WeaponChanging.Invoke(pWeaponName);
        }
	}

    private void DeleteChildren(Transform pTransform)
    {
        // `Destroy` is deferred to the end of the frame, so the child count does not shrink while
        // this loop runs.
        for (int i = 0; i < pTransform.GetChildCount(); i++)
        {
            Destroy(pTransform.GetChild(i).gameObject);
        }
    }

	public override void SecondRun ()
	{
		base.SecondRun ();

        if (characterStatInteraction.characterInfo.ModelType == ModelType.Player)
        {
            mEquipmentProxy = UKernel.Locator.Get<IEquipmentProxy>();
            if (mEquipmentProxy == null)
            {
                Debug.LogError("If you're unable to find EquipmentProxy in Main Kernel, you're gonna have a bad time");
                return;
            }

            // The initial weapon is equipped before subscribing; later changes arrive through the
            // callback below.
            ChangeWeapon(mEquipmentProxy.PrimaryWeapon);

            mEquipmentEventHandle.Disposable = mEquipmentProxy.OnPropertyChanged(x => x.PrimaryWeapon, y =>
                {
                    // A null proxy or a null primary weapon is ignored, keeping the current
                    // weapon.
                    if (y != null && y.PrimaryWeapon != null )
                    {
                        ChangeWeapon(y.PrimaryWeapon);
                    }
                });
        }
	}

    public override void FirstRun()
    {
        base.FirstRun();

        if (characterStatInteraction.characterInfo.ModelType == ModelType.Mob)
        {
            // Mobs always start with the "Bare" weapon and are not subscribed to equipment
            // changes.
            ChangeWeapon("Bare");
        }
    }

	public override void Update () {
	}

    void OnDisable()
    {
        // Disposes the current subscription, so proxy changes stop reaching a disabled holder.
        mEquipmentEventHandle.Disposable = null;
    }
}
