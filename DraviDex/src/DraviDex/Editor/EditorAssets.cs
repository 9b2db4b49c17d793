/*
 * Resolves asset bundle URLs for editor runs from an injected IEditorAssetsSettings object, which
 * the base class also holds for the default URL. DefaultURL can append a folder name chosen from
 * the running platform. GetAssetBundleURL joins the bundle name onto that URL, checks that the
 * file exists on disk, and returns the URL string or throws FileNotFoundException.
 */
using System;
using System.IO;
using UnityEngine;

namespace DraviDex.Editor
{
	public class EditorAssets : PlatformAssets, IEditorAssetsSettings
	{
		#region Constants

		private const string WebPlayerDirectory = "WebPlayer";

		private const string WindowsDirectory = "Windows";

		private const string OSxDirectory = "MAC";

		private const string LinuxDirectory = "Linux";

		private const string AndroidDirectory = "Android";

		private const string FlashPlayerDirectory = "FlashPlayer";

		private const string NaClDirectory = "NaCl";

		private const string IPhoneDirectory = "iOS";

		private const string XBOX360Directory = "XBOX360";

		private const string PS3Directory = "PS3";

		private const string WiiDirectory = "Wii";

		#endregion

		#region Fields

		private readonly IEditorAssetsSettings mSettings;

		#endregion

		#region Initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorAssets" /> class.
		/// </summary>
		public EditorAssets(IEditorAssetsSettings editorSettings)
			: base(editorSettings)
		{
			if (editorSettings == null)
			{
				throw new ArgumentNullException("editorSettings", "The provided instance is null.");
			}

			// Kept here as well because the base stores the object only as
			// IPlatformAssetsSettings, which lacks UsePlatformFolder.
			mSettings = editorSettings;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether this platform uses platform folders.
		/// </summary>
		public bool UsePlatformFolder
		{
			get { return mSettings.UsePlatformFolder; }
			set { mSettings.UsePlatformFolder = value; }
		}

		/// <summary>
		/// Gets or sets the default URL for the current platform of the application.
		/// </summary>
		public override string DefaultURL
		{
			get
			{
				// When folders are on, the platform folder is appended with Path.Combine; for
				// example, a base ending in StreamingAssets on a Windows editor gets a Windows
				// folder added.
				return UsePlatformFolder
						? Path.Combine(base.DefaultURL, GetPlatformFolder())
						: base.DefaultURL;

			}
			// The stored value is the bare base URL, and the getter appends the folder again on
			// every read.
			set { base.DefaultURL = value; }
		}

		#endregion

		public override string GetAssetBundleURL(string assetBundle)
		{
			string mPath = string.Format("{0}", DefaultURL);
			if (!string.IsNullOrEmpty(assetBundle))
			{
				// A null or empty bundle name leaves the bare default URL, so the check below
				// tests a folder path, and File.Exists returns false for a directory.
				mPath += string.Format("/{0}", assetBundle);
			}
			var uri = new Uri(mPath);
			// AbsolutePath keeps percent-escapes such as %20, which are unescaped back into
			// characters before the disk check.
			string file = Uri.UnescapeDataString(uri.AbsolutePath);
			if (!File.Exists(file))
			{
				throw new FileNotFoundException(string.Format("File not exist by path: {0}", mPath));
			}
			
			// The URL is returned, not the local path that was checked.
			return mPath;
		}

		#region Static Methods

		/// <summary>
		/// Gets the platform folder.
		/// </summary>
		public static string GetPlatformFolder()
		{
			return GetPlatformFolder(Application.platform);
		}

		/// <summary>
		/// Gets the platform folder.
		/// </summary>
		private static string GetPlatformFolder(RuntimePlatform platform)
		{
			// Only the platforms listed here have a folder; any other value reaches the exception
			// below.
			switch (platform)
			{
				case RuntimePlatform.OSXWebPlayer:
				case RuntimePlatform.WindowsWebPlayer:
					return WebPlayerDirectory;
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:
					return WindowsDirectory;
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.OSXDashboardPlayer:
					return OSxDirectory;
				case RuntimePlatform.LinuxPlayer:
					return LinuxDirectory;
				case RuntimePlatform.Android:
					return AndroidDirectory;
				case RuntimePlatform.FlashPlayer:
					return FlashPlayerDirectory;
				case RuntimePlatform.NaCl:
					return NaClDirectory;
				case RuntimePlatform.IPhonePlayer:
					return IPhoneDirectory;
				case RuntimePlatform.XBOX360:
					return XBOX360Directory;
				case RuntimePlatform.WiiPlayer:
					return WiiDirectory;
				case RuntimePlatform.PS3:
					return PS3Directory;
			}

			throw new PlatformNotSupportedException(string.Format("The '{0}' platform is not supported!", platform));
		}
		#endregion
	}
}
