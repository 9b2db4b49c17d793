/*
 * Base class for a character's weapon. `Initialize` stores the `WeaponInfo` and puts the named
 * model under this object. It then finds the particle source and, for non-melee weapons, starts an
 * asynchronous load of the damaging element. `SetRoot` records the owning component and only then
 * calls `PostInitialization`, so subclasses that need `Root` do their setup in that hook. Each
 * subclass supplies its own `Attack`.
 */
using UnityEngine;

[RequireEditor(typeof(AbstractWeaponComponent))]
public abstract class AbstractWeaponComponent : MonoBehaviour
{

    [ViewField] public BaseComponent Root;

    [ViewField] public GameObject DamagingElement { get; protected set; }

    [ViewField] public WeaponInfo WeaponInfo { get; set; }

    [ViewField] protected AttributeHolder mAttributeHolder;

    [ViewField] protected Transform mWeaponParticleSource;

    private void Awake()
    {
        // Finds the particle source on a model that is already in the hierarchy; if there is no
        // `AttributeHolder`, the source stays unset until `SetWeaponModel` finds one.
        mAttributeHolder = gameObject.GetComponentInChildren<AttributeHolder>();
        if ( mAttributeHolder == null )
        {
            return;
        }
        mWeaponParticleSource = mAttributeHolder.GetAttribute(ModelAttributeType.ParticleSource);

    }

    public void Initialize (WeaponInfo pWeaponInfo)
    {
        WeaponInfo = pWeaponInfo;
        // `WeaponInfo` must be assigned first, because both calls read it.
        SetWeaponModel();
        SetDamagingElement(WeaponInfo.WeaponName);
    }

    public virtual void PostInitialization ()
    {
    }

    public void SetRoot(BaseComponent pComponent)
    {
        Root = pComponent;
        PostInitialization();
    }

    public void SetWeaponModel ()
    {
        // The model key is the weapon name in lower case.
        var weaponPrefab = StaticResourceManager.ResourceManager.GetWeaponModel(WeaponInfo.WeaponName.ToLower());
        if (weaponPrefab != null)
        {
            weaponPrefab = (GameObject) Instantiate(weaponPrefab);
            weaponPrefab.transform.parent = transform;
            weaponPrefab.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            weaponPrefab.transform.localEulerAngles = new Vector3(347, 177, 210);
            weaponPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
           
            // The holder is looked up again after instantiation so that the new model's particle
            // source replaces any earlier one.
            mAttributeHolder = gameObject.GetComponentInChildren<AttributeHolder>();
            if ( mAttributeHolder != null )
            {
                mWeaponParticleSource = mAttributeHolder.GetAttribute(ModelAttributeType.ParticleSource);
            }
        }
        else
        {
            Debug.Log("Weapon could not be found " + WeaponInfo.WeaponName);
        }
    }

	public void SetDamagingElement(string pWeaponName)
	{
		// Melee weapons load no damaging element, so `DamagingElement` keeps whatever value it
		// had.
		if (WeaponInfo.WeaponRange == WeaponRange.Melee)
    {       
			return;
		}
		ResourceLoadRequest loadingRequest = new ResourceLoadRequest();
		loadingRequest.Key = pWeaponName;
        loadingRequest.resourceLoadImportance = ResourceLoadImportance.LoadBeforeMenu;
		loadingRequest.resourceType = ResourceType.WeaponDamagingElements;
		// The callback runs when the load finishes, so `DamagingElement` can be null until then;
		// on failure it is left unchanged and an error is logged.
		loadingRequest.OnDone = delegate(string s, bool b) {
			if (!b) {
				Debug.LogError("Resource manager was not able to get damaging element for wweapon " + pWeaponName);
				return;
			}

			DamagingElement = StaticResourceManager.ResourceManager.GetWeaponDamagingElement(pWeaponName);
		};
		
		StaticResourceManager.ResourceManager.LoadingRequest (loadingRequest);
	}

    /// <summary>
    /// This weapon will attack using its own weapon mechanics. The whole damage dealing, range, direction, targeting etc.. is calculated by weapon
    /// </summary>
    /// <param name="pCharacterStatInteraction"></param>
    public abstract void Attack(CharacterStatInteraction pCharacterStatInteraction);

    public GameObject GameObject
    {
        get { return gameObject; }
    } 
}
