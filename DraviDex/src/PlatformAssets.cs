using System;
using DraviDex.Editor;
using UnityEngine;

/// <summary>
/// Represents a Unity Asset Bundle loader.
/// </summary>
public abstract class PlatformAssets : IPlatformAssets
{

	/// <summary>
	/// Shared by every platform implementation for DefaultURL lookups.
	/// </summary>
	private readonly IPlatformAssetsSettings mSettings;

	#region Initialization

	/// <summary>
	/// Initializes a new instance of the <see cref="PlatformAssets" /> class.
	/// </summary>
	/// <param name="settings">The settings.</param>
	protected PlatformAssets(IPlatformAssetsSettings settings)
	{
		// Subclasses check their own settings too, but this runs first because the base
		// constructor runs before theirs.
		if (settings == null)
		{
			throw new ArgumentNullException("settings", "The provided instance is null.");
		}

		mSettings = settings;
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the default URL for the settings.
	/// </summary>
	public virtual string DefaultURL
	{
		get { return mSettings.DefaultURL; }
		set { mSettings.DefaultURL = value; }
	}

	#endregion

	#region Methods

	/// <summary>
	/// Gets the URL for the specified asset bundle.
	/// </summary>
	/// <param name="assetBundle">The asset bundle.</param>
	public abstract string GetAssetBundleURL(string assetBundle);

	#endregion
}
