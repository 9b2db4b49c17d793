/*
 * Shows a preview of the equipped skin and weapon under the spawn object. Setting EquipmentProxy
 * subscribes to its Skin and PrimaryWeapon changes and marks the view dirty. OnDirty and skin
 * changes rebuild the preview through ReloadSkin: it destroys the previous instance, spawns a new
 * one, resends the weapon and copies spawn's layer onto it. A weapon change alone only resends the
 * weapon to the current instance.
 */
using System;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using DraviDex.Data;
using DraviDex.Player;
using VALTANIX;
using BRARIMEX.Reactive.Extensions;
using BRARIMEX.Utils.Extensions;
using UniBinding;
using UnityEngine;
	
namespace DraviDex.UI
{
	#pragma warning disable 169, 414
	
public class SkinPreviewViewModel : ViewModel
{
	#region Variables

	/// <summary>
	/// Instance spawned by the last ReloadSkin; it is destroyed before the next one is created, so
	/// previews don't pile up.
	/// </summary>
	private GameObject _lastSkin;
	private IPlayerStuff _playerStuff;
	private IEquipmentProxy _equipmentProxy;
	/// <summary>
	/// Subscriptions to the current proxy; they are replaced, not added to, when the proxy changes.
	/// </summary>
	private CompositeDisposable _proxyHandle = new CompositeDisposable();
	public  GameObject spawn;
		
	#endregion
		
	#region Properties

	public IEquipmentProxy EquipmentProxy { get { return _equipmentProxy; } set
	{
		if (value == null) { throw new NullReferenceException("EquipmentProxy can't be null."); }
		_equipmentProxy = value;

		// Disposing first stops a previous proxy from still triggering reloads on this view.
		_proxyHandle.Dispose();
		_proxyHandle = new CompositeDisposable
		{
			value.OnPropertyChanged(x => x.Skin, ReloadSkin),
			value.OnPropertyChanged(x => x.PrimaryWeapon, ReloadWeapon)
		};

		// Marks the view dirty so the new proxy's skin is shown through OnDirty without waiting
		// for a change event.
		SetDirty();
	} }

	#endregion
		
	#region Methods

	public void ReloadSkin()
	{
		// Assumes EquipmentProxy is set; unlike ReloadWeapon, this method has no null check.
		var skinPrefab = EquipmentProxy.Skin;

		if (_lastSkin != null) { Destroy(_lastSkin); }
		_lastSkin = LoadSkin(skinPrefab);

		// A freshly spawned skin has no weapon yet, so the weapon is sent to the new instance.
		ReloadWeapon();

		// ReloadWeapon returns early when there is no primary weapon, so the layer is also applied
		// here.
		if (_lastSkin != null && spawn != null)
		{
			_lastSkin.SetLayer(spawn.layer, true);
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();

		SetDirty();
	}

	public void ReloadWeapon()
	{
		if (EquipmentProxy == null || EquipmentProxy.PrimaryWeapon == null) { return; }

		LoadWeapon(EquipmentProxy.PrimaryWeapon);

		if (_lastSkin != null && spawn != null)
		{
			_lastSkin.SetLayer(spawn.layer, true);
		}
	}

	public GameObject LoadSkin(string skinPrefab)
	{
		// With no resource manager nothing is spawned, and ReloadSkin leaves _lastSkin null.
		if (StaticResourceManager.ResourceManager == null) { return null; }
			
		// Create skin object
		var skin = StaticResourceManager.ResourceManager.SpawnCharacter(skinPrefab, Vector3.zero, Quaternion.identity);

		if (skin != null)
		{
			var rb = skin.GetComponent<Rigidbody>();

			if (rb != null)
			{
				// Physics is switched off so the preview stays where it is placed.
				rb.useGravity = false;
				rb.isKinematic = true;
			}

			var tform = skin.transform;

			if (spawn != null)
			{
				// Without spawn, the local resets below act in world space.
				tform.parent = spawn.transform;
			}

			// These resets run after parenting, so the values are relative to spawn.
			tform.localScale = Vector3.one;
			tform.localPosition = Vector3.zero;
			tform.localRotation = Quaternion.identity;
		}

		// Return the skin object
		return skin;
	}

	public void LoadWeapon(string weaponPrefab)
	{
		if (_lastSkin != null)
		{
			// With DontRequireReceiver, a skin that has no ChangeWeapon handler ignores the call
			// and no error is logged.
			_lastSkin.SendMessage("ChangeWeapon", weaponPrefab, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected override void OnDirty()
	{
		base.OnDirty();

		// Each dirty pass rebuilds the whole preview.
		ReloadSkin();
	}

	#endregion
}
	
}
