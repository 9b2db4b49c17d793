/*
 * Exposes the player's skin model name and primary weapon prefab name as strings that are set only
 * after the resource manager reports a load. Start creates one request stack per slot, subscribes
 * to equipment changes and queues the current skin and weapon with LoadBeforeMenu importance.
 * Completion handlers update the string properties and call CallbackReceived on their stack. The
 * skin is published only once a weapon name exists, so the two change in that order.
 */
using System;
using System.ComponentModel;
using DraviDex.Player;
using Ninject;
using BRARIMEX.Reactive;
using BRARIMEX.Reactive.Extensions;
using UNinja;

public class EquipmentProxy : INotifyPropertyChanged, IEquipmentProxy
{
    readonly ReactiveField<string> mSkin;
    readonly ReactiveField<string> mPrimaryWeapon;
    private string SecondaryWeapon;

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChangedEventHandler handler = PropertyChanged;
        // Copying the delegate to a local first means a handler removed on another thread between
        // the check and the call cannot cause a null invocation.
        if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
    }

    public string Skin
    {
        get { return mSkin.Value; }
        private set { mSkin.Set(value); }
    }

    public string PrimaryWeapon
    {
        get { return mPrimaryWeapon.Value; }
        private set { mPrimaryWeapon.Set(value); }
    }

    public EquipmentProxy()
    {
        mSkin = ReactiveField.Create(this, () => Skin, OnPropertyChanged);
        // PrimaryWeapon starts as string.Empty, which SkinRequestSolved tests to decide whether to
        // wait; Skin gets no initial value.
        mPrimaryWeapon = ReactiveField.Create(this, () => PrimaryWeapon, OnPropertyChanged, string.Empty);
    }

    RequestStack<ResourceLoadRequest> mSkinQueue;
    RequestStack<ResourceLoadRequest> mWeaponQueue;
    IDisposable mRunOnceDisposable;

    /// <summary>
    /// Both stacks are created before the IPlayerStuff check, so if it is missing no requests are
    /// queued and no change handlers are registered.
    /// </summary>
    public void Start()
    {
        // Only the skin stack is given OnLoaded, which unloads the storage entry for the request
        // it receives.
        mSkinQueue = new RequestStack<ResourceLoadRequest>(StaticResourceManager.ResourceManager.LoadingRequest, OnLoaded);
        mWeaponQueue = new RequestStack<ResourceLoadRequest>(StaticResourceManager.ResourceManager.LoadingRequest, null);

		var xPlayerStuff = UKernel.Locator.Get<IPlayerStuff>();
		if (xPlayerStuff == null) return;

		xPlayerStuff.Equipment.OnPropertyChanged(item => item.Skin, OnSkinChanged);
		var xSkinRequest = new ResourceLoadRequest { resourceType = ResourceType.CharacterModels, Key = xPlayerStuff.Equipment.Skin.ModelName, OnDone = SkinRequestSolved, resourceLoadImportance = ResourceLoadImportance.LoadBeforeMenu };
        mSkinQueue.Operation(xSkinRequest);

		xPlayerStuff.Equipment.OnPropertyChanged(item => item.PrimaryWeapon, OnWeaponChanged);
		var xWeaponRequest = new ResourceLoadRequest { resourceType = ResourceType.WeaponModels, Key = xPlayerStuff.Equipment.PrimaryWeapon.PrefabName, OnDone = PrimaryWeaponRequestSolved, resourceLoadImportance = ResourceLoadImportance.LoadBeforeMenu };
        mWeaponQueue.Operation(xWeaponRequest);
    }

    private void SkinRequestSolved(string pModelName, bool pSuccess)
    {
        if (pSuccess)
        {
            // While no weapon name has arrived, the skin is deferred through a one-shot
            // PrimaryWeapon subscription that sets Skin and then disposes itself.
            if (string.IsNullOrEmpty(PrimaryWeapon))
            {
                mRunOnceDisposable = this.OnPropertyChanged("PrimaryWeapon", proxy =>
                                                                                 {
                                                                                     Skin = pModelName;
                                                                                     DisposeRunOnce();
                                                                                 });
            }
            else
            {
                Skin = pModelName;
            }
        }
        // Called on success and failure alike so the stack is signalled in both cases.
        mSkinQueue.CallbackReceived();
    }

    private void DisposeRunOnce()
    {
        if (mRunOnceDisposable != null)
            mRunOnceDisposable.Dispose();
    }

    private void PrimaryWeaponRequestSolved(string pWeaponName, bool pSuccess)
    {
        // The name is set even when pSuccess is false.
        PrimaryWeapon = pWeaponName;
        mWeaponQueue.CallbackReceived();
    }

    private void OnWeaponChanged(IPlayerEquipment pPlayerEquipment)
    {
        // A null primary weapon queues nothing, so PrimaryWeapon keeps its last loaded name.
        if (pPlayerEquipment.PrimaryWeapon == null)
        {
            return;
        }
        // Requests after Start use the default importance rather than LoadBeforeMenu.
        var xRequest = new ResourceLoadRequest { resourceType = ResourceType.WeaponModels, Key = pPlayerEquipment.PrimaryWeapon.PrefabName, OnDone = PrimaryWeaponRequestSolved };
        mWeaponQueue.Operation(xRequest);
    }

    private void OnSkinChanged(IPlayerEquipment playerEquipment)
    {
        var xRequest = new ResourceLoadRequest { resourceType = ResourceType.CharacterModels, Key = playerEquipment.Skin.ModelName, OnDone = SkinRequestSolved };
        mSkinQueue.Operation(xRequest);
    }

    private void OnLoaded(ResourceLoadRequest pRequest)
    {
        if (pRequest != null)
            StaticResourceManager.ResourceManager.UnloadFromStorage(pRequest.resourceType, pRequest.Key);
    }
}
