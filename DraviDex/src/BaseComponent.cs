/*
 * Base MonoBehaviour that caches the sibling components of a character GameObject in public fields
 * so that subclasses can share them. On each OnEnable it asks DynamicResource whether the object
 * is being reused. A fresh object goes through FirstRun, which fills the references. A reused one
 * goes through SecondRun, which by default does nothing and keeps the references found earlier.
 * The rigidbody, transform and collider properties look up their component once and cache it.
 */
using UnityEngine;

/// <summary>
/// Basic component class. All components should inherit from this
/// heres also some basic variables.
/// </summary>
public class BaseComponent : MonoBehaviour
{
	[HideInInspector]
	public BaseActionScript mBaseActionScript;
	[HideInInspector]
	public CharacterStatInteraction characterStatInteraction;
	[HideInInspector]
	public CharacterWeaponHolder characterWeaponHolder;
	[HideInInspector]
	public AttributeHolder attributeHolder;
	[HideInInspector]
	public CharacterSoundManager modelSoundManager;
	[HideInInspector]
	public AnimationEventManager animationEventManager;
	[HideInInspector]
	public IMovable mMovable;
	[HideInInspector]
	public IAnimable mAnimable;
	[field: HideInInspector]
	public IPerkable mPerkable { get; protected set; }
	[HideInInspector]
	public IPlayerInput mPlayerInput;
	[HideInInspector]
	public IBaseStats mBaseStats;
	[HideInInspector]
	public ILifeStats mLifeStats;
	[HideInInspector]
	public KillingInteractions killingInteractions;
	[HideInInspector]
	public PlayerAimer playerAimer;
	[HideInInspector]
	public DynamicResource dynamicResource;

	private Rigidbody mRigidbody;
	/// <summary>
	/// Hides the inherited member with new. Unity's null check on the cached field also treats a
	/// destroyed component as null, so a later read looks it up again; it returns null when the
	/// GameObject has no Rigidbody.
	/// </summary>
	public new Rigidbody rigidbody
	{
		get
		{
			if (mRigidbody == null && base.gameObject != null)
			{
				mRigidbody = base.gameObject.GetComponent<Rigidbody>();
			}
			return mRigidbody;
		}
	}

	private Transform mTransform;
	public new Transform transform
	{
		get
		{
			if (mTransform == null && base.gameObject != null)
			{
				mTransform = base.gameObject.GetComponent<Transform>();
			}

			return mTransform;
		}
	}

	private Collider mCollider;
	public new Collider collider
	{
		get
		{
			if (mCollider == null && base.gameObject != null)
			{
				mCollider = base.gameObject.GetComponent<Collider>();
			}
			return mCollider;
		}
	}

	/// <summary>
	/// Without a DynamicResource this reads false, and the lookup is retried on every read until
	/// one is found.
	/// </summary>
	public bool ResourceReused
	{
		get
		{
			if (dynamicResource == null)
			{
				dynamicResource = gameObject.GetComponent<DynamicResource>();
				if (dynamicResource == null)
				{
					return false;
				}
			}
			
			return dynamicResource.Reused;
		}
	}

	/// <summary>
	/// OnEnable is called by Unity
	/// </summary>
	public void OnEnable()
	{
		if (!ResourceReused)
		{
			FirstRun();
		}
		else
		{
			SecondRun();
		}
	}

	/// <summary>
	/// Overrides must call base.FirstRun to keep the reference lookup.
	/// </summary>
	public virtual void FirstRun()
	{
		FindReferences();
	}

	public virtual void SecondRun()
	{

	}

	public void FindReferences()
	{
		attributeHolder = gameObject.GetComponent<AttributeHolder>();
		mBaseActionScript = gameObject.GetComponent<BaseActionScript>();
		characterStatInteraction = gameObject.GetComponent<CharacterStatInteraction>();
		characterWeaponHolder = gameObject.GetComponent<CharacterWeaponHolder>();
		modelSoundManager = gameObject.GetComponent<CharacterSoundManager>();
		animationEventManager = gameObject.GetComponent<AnimationEventManager>();

		mBaseStats = gameObject.GetComponent(typeof(IBaseStats)) as IBaseStats;
		mLifeStats = gameObject.GetComponent(typeof(ILifeStats)) as ILifeStats;
		mAnimable = gameObject.GetComponent(typeof(IAnimable)) as IAnimable;
		// Requires a CharacterStatInteraction with characterInfo on the object. A Tower stops here
		// with only the stat, sound, animation, weapon and attribute references. A Mob also gets
		// DynamicResource and IMovable. Any other model type gets every field, including input,
		// aimer and perks.
		if (characterStatInteraction.characterInfo.ModelType == ModelType.Tower)
		{
			return;
		}
		dynamicResource = gameObject.GetComponent<DynamicResource>();
		mMovable = gameObject.GetComponent(typeof(IMovable)) as IMovable;
		if (characterStatInteraction.characterInfo.ModelType == ModelType.Mob)
		{
			return;
		}
		playerAimer = gameObject.GetComponent<PlayerAimer>();
		mPerkable = gameObject.GetComponent(typeof(IPerkable)) as IPerkable;
		mPlayerInput = gameObject.GetComponent(typeof(IPlayerInput)) as IPlayerInput;
		killingInteractions = gameObject.GetComponent<KillingInteractions>();
	}

	/// <summary>
	/// Update is called by Unity.
	/// </summary>
	public virtual void Update()
	{

	}

	/// <summary>
	/// LateUpdate is called by Unity.
	/// </summary>
	public virtual void LateUpdate()
	{

	}

	public virtual void FixedUpdate()
	{

	}

}
