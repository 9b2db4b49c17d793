using System;
using DraviDex.Android;
using DraviDex.Editor;
using UnityEngine;
using Application = UnityEngine.Application;
using Object = UnityEngine.Object;

/// <summary>
/// Provides a high-level API handling platform differences when loading Unity asset bundles.
/// </summary>
public class AssetBundleLoader
{
	#region Initialization

	/// <summary>
	/// Initializes the <see cref="AssetBundleLoader"/> class.
	/// </summary>
	static AssetBundleLoader()
	{
		// Runs once per app domain; on any platform other than the two editors and Android this
		// throws, so the first touch of any static member fails with a type initializer error.
		Platform = GetPlatform(Application.platform);
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the platform assets.
	/// </summary>
	public static IPlatformAssets Platform { get; private set; }

	/// <summary>
	/// Gets or sets the default URL for the current platform of the application.
	/// </summary>
	public static string DefaultURL
	{
		// Forwards to the settings object chosen for the current platform, so setting this changes
		// the URL used by every later lookup.
		get { return Platform.DefaultURL; }
		set { Platform.DefaultURL = value; }
	}

	#endregion

	#region Static Methods

	/// <summary>
	/// Gets the asset bundle platform folder.
	/// </summary>
	/// <param name="platform">The platform.</param>
	/// <returns>The platform assets.</returns>
	private static IPlatformAssets GetPlatform(RuntimePlatform platform)
	{
		// Only the editor and Android have a loader; standalone players, iOS and web builds fall
		// to the default branch.
		switch (platform)
		{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.WindowsEditor:
				return new EditorAssets(new UnityEditor());

			case RuntimePlatform.Android:
				return new AndroidAssets(new Android());

			default:
				throw new PlatformNotSupportedException(string.Format("The '{0}' platform is not supported!", platform));
		}
	}

	/// <summary>
	/// Gets the URL for the specified asset bundle.
	/// </summary>
	/// <param name="assetBundle">The asset bundle.</param>
	/// <returns>The platform URL for the given asset bundle.</returns>
	public static string GetAssetBundleURL(string assetBundle)
	{
		return Platform.GetAssetBundleURL(assetBundle);
	}

	/// <summary>
	/// Loads the asset bundle.
	/// </summary>
	/// <param name="assetBundle">The asset bundle.</param>
	/// <returns>A www response to the asset bundle URL.</returns>
	public static WWW LoadAssetBundle(string assetBundle)
	{
		return Platform.LoadAssetBundle(assetBundle);
	}

	#endregion

	#region Android

	/// <summary>
	/// Android settings; both values live in static fields, so every instance shares them.
	/// </summary>
	public class Android : IAndroidAssetsSettings
	{

		/// <summary>
		/// Gets or sets the asset bundle expansions the for Android platform.
		/// </summary>
		public static ExpansionType Expansion
		{
			// An unset value reads as Both, meaning the main and patch archives are searched
			// before the default folder.
			get { return mExpansion ?? ExpansionType.Both; }
			set { mExpansion = value; }
		}
		private static ExpansionType? mExpansion;

		/// <summary>
		/// Gets or sets the default URL for the Android platform.
		/// </summary>
		string IPlatformAssetsSettings.DefaultURL
		{
			// Null or empty falls back to the streaming assets path, so assigning an empty string
			// restores the default.
			get { return string.IsNullOrEmpty(mDefaultURL) ? Application.streamingAssetsPath : mDefaultURL; }
			set { mDefaultURL = value; }
		}
		private static string mDefaultURL;

		ExpansionType IAndroidAssetsSettings.Expansion
		{
			get { return Expansion; }
			set { Expansion = value; }
		}
	}
	#endregion

	#region UnityEditor

	/// <summary>
	/// Settings for the editor platform.
	/// </summary>
	public class UnityEditor : IPlatformAssetsSettings, IEditorAssetsSettings
	{
		#region Constants

		/// <summary>
		/// The editor default url key.
		/// </summary>
		private const string DefaultUrlKey = "BRARIMEX.EditorAssetsSettings.DefaultUrl";

		/// <summary>
		/// The editor use platform folder key.
		/// </summary>
		private const string UsePlatformFolderKey = "BRARIMEX.EditorAssetsSettings.PlatformFolder";

		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether this platform uses platform folders.
		/// </summary>
		public static bool UsePlatformFolder
		{
			// Null means never assigned and falls back to the saved value, which is always false.
			get { return mUsePlatformFolder ?? UsePlatformFolderSave; }
			set { mUsePlatformFolder = value; }
		}
		private static bool? mUsePlatformFolder;


		/// <summary>
		/// Gets or sets the default URL for the editor platform.
		/// </summary>
		string IPlatformAssetsSettings.DefaultURL
		{
			// Null or empty falls back to a file URL over the streaming assets path.
			get { return string.IsNullOrEmpty(mDefaultURL) ? DefaultUrlSave : mDefaultURL; }
			set { mDefaultURL = value; }
		}
		private static string mDefaultURL;

		bool IEditorAssetsSettings.UsePlatformFolder
		{
			get { return UsePlatformFolder; }
			set { UsePlatformFolder = value; }
		}

		#endregion

		#region Settings Persistence

		/// <summary>
		/// Gets the saved default editor URL for the current platform.
		/// </summary>
		private static string DefaultUrlSave
		{
			get
			{
				// The file scheme is prefixed because the editor lookup parses this string as a
				// Uri and reads its absolute path.
				return string.Format("file://{0}", Application.streamingAssetsPath);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance use platform folders to load from.
		/// </summary>
		private static bool UsePlatformFolderSave
		{
		get
		{
			return false;
		}
		}

		#endregion
	}

	#endregion
}
