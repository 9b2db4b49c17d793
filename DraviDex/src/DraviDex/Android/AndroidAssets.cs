using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace DraviDex.Android
{
	public class AndroidAssets : PlatformAssets, IAndroidAssetsSettings
	{
		private readonly IAndroidAssetsSettings mSettings;

		public AndroidAssets(IAndroidAssetsSettings androidSettings)
			: base(androidSettings)
		{
			if (androidSettings == null)
			{
				throw new ArgumentNullException("androidSettings", "The provided instance is null.");
			}

			mSettings = androidSettings;
		}

		/// <summary>
		/// Runs on first use of the type and needs the Unity Android player classes, so it cannot
		/// run in the editor.
		/// </summary>
		static AndroidAssets()
		{
			LoadExpansionInfo();
		}

		/// <summary>
		/// Gets a value indicating whether the expansion storage directory can be accessed and read from.
		/// </summary>
		public static bool IsMounted { get; private set; }

		/// <summary>
		/// Gets the path to the device's external shared storage space.
		/// </summary>
		public static string StoragePath { get; private set; }

		/// <summary>
		/// Gets the host application's version code that is from the Android manifest.
		/// </summary>
		public static int BundleVersion { get; private set; }

		/// <summary>
		/// Gets the host application's bundle identifier that is from the Android manifest.
		/// </summary>
		/// <remarks>
		/// This is used as a unique identifier for the expansion directory.
		/// </remarks>
		public static string BundleIdentifier { get; private set; }

		/// <summary>
		/// Loads the expansion information about the APK file: package version and version.
		/// </summary>
		private static void LoadExpansionInfo()
		{
			// Skips the Java calls once both values are known; a version code of zero makes it
			// query again.
			if (!string.IsNullOrEmpty(BundleIdentifier) && BundleVersion != 0)
				return;

			using (var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				var activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");

				// Obtains the application version and build id from the Android Manifest file.
				BundleIdentifier = activity.Call<string>("getPackageName");

				// Flag 0 asks the package manager for basic package info only; versionCode is the
				// manifest version that appears in expansion file names.
				var packageInfo = activity.Call<AndroidJavaObject>("getPackageManager").Call<AndroidJavaObject>("getPackageInfo", BundleIdentifier, 0);
				BundleVersion = packageInfo.Get<int>("versionCode");
			}

			using (var environments = new AndroidJavaClass("android.os.Environment"))
			{
				// Only the state string "mounted" counts as readable storage.
				IsMounted = environments.CallStatic<string>("getExternalStorageState") == "mounted";

				using (var directory = environments.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
				{
					StoragePath = directory.Call<string>("getPath");
				}
			}
		}

		public ExpansionType Expansion
		{
			get
			{
				return mSettings.Expansion;
			}

			set
			{
				mSettings.Expansion = value;
			}
		}

		/// <summary>
		/// Tries each candidate in priority order and returns the first that exists; every rejected
		/// candidate is added to the exception message.
		/// </summary>
		public override string GetAssetBundleURL(string assetBundle)
		{
			string invalidUrls = null;
			foreach (string location in GetAssetBundleLocations(assetBundle))
			{
				// Strips the jar: prefix and any "!/entry" suffix so only the outer file URL is
				// left for the existence check.
				var pattern = ".*(jar:)|(?=!/).+";
				var url = Regex.Replace(location, pattern, string.Empty, RegexOptions.IgnoreCase);
					var uri = new Uri(url);
					var file = uri.AbsolutePath;
					// Runs for plain and archive URLs alike; a missing file skips to the next
					// candidate.
					if (!System.IO.File.Exists(file))
				{
					invalidUrls += string.Format("File Not Exist! Filename = {0} URL = {1}\n", file, location);
					continue;
				}
				// An existing plain file is returned; archive URLs must also hold the entry.
				if (!IsJavaArchive(location))
					return location;
				else
				{
					var javaDirectories = Regex.Split(location, "!/");
						var zipEntry = javaDirectories.LastOrDefault();
					// An empty entry name means the URL points at the archive itself.
					if (string.IsNullOrEmpty(zipEntry))
						return location;
					if (ContainsZipEntry(file, zipEntry))
						return location;

					invalidUrls += string.Format("AssetBundle not found in archive! AssetBundle = {0} Filename = {1} URL = {2}\n", zipEntry, file, location);
				}
			}
			// Reached only when no candidate matched, and the message lists why each one failed.
			throw new FileNotFoundException(string.Format("The asset bundle was not found: {0}", invalidUrls));
		}

		/// <summary>
		/// Gets the asset bundle URL for the requested asset bundle and expansion.
		/// </summary>
		/// <param name="assetBundle">The asset bundle.</param>
		/// <param name="expansion">The expansion to target for the requested asset bundle.</param>
		/// <returns>The asset URL relevant to the <paramref name="assetBundle"/>.</returns>
		private string GetAssetBundleURL(string assetBundle, ExpansionType expansion)
		{
				// None means the plain default folder; Main and Patch point into the expansion
				// archive as jar URLs.
				var url = expansion == ExpansionType.None
					? string.Format("{0}", DefaultURL)
					: string.Format("jar:file://{0}", GetExpansionFilePath(expansion));
				if (expansion == ExpansionType.None)
			{
				if (!string.IsNullOrEmpty(assetBundle))
				{
					url += string.Format("/{0}", assetBundle);
				}
			}
			else
			{
				// An empty name still appends "!/", which leaves an empty entry that is later
				// taken as the archive itself.
				if (assetBundle != null)
				{
					url += string.Format("!/{0}", assetBundle);
				}
			}
			return url;
		}

		/// <summary>
		/// Determines whether the the given URL references Java archive.
		/// </summary>
		/// <param name="url">The URL to investigate.</param>
		/// <returns>True if the URL references an archive; otherwise, false.</returns>
		private static bool IsJavaArchive(string url)
		{
		return url.StartsWith("jar:", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Gets the expansion file path.
		/// </summary>
		/// <param name="expansionType">Type of the expansion.</param>
		private string GetExpansionFilePath(ExpansionType expansionType)
		{
			// Example: Main with version 12 and storage /sdcard gives
			// /sdcard/Android/obb/<package>/main.12.<package>.obb.
			string expansionName = expansionType.ToString().ToLower();
			string path = string.Format("{0}/Android/obb/{1}/{2}.{3}.{1}.obb", StoragePath, BundleIdentifier, expansionName, BundleVersion);
		return path;
		}

		private bool ContainsZipEntry(string filename, string entry)
		{
			if (!File.Exists(filename))
				return false;
			// Opens the whole archive each time a lookup is made and disposes it right after.
			using (var zip = Ionic.Zip.ZipFile.Read(filename))
			{
				return zip.ContainsEntry(entry);
			}
		}

		/// <summary>
		/// Gets the asset bundle locations in priority order.
		/// </summary>
		/// <param name="assetBundle">The asset bundle.</param>
		private IEnumerable<string> GetAssetBundleLocations(string assetBundle)
		{
			// Flag tests let Both (Main | Patch) yield both archives, main first.
			if ((Expansion & ExpansionType.Main) == ExpansionType.Main)
			{
				yield return GetAssetBundleURL(assetBundle, ExpansionType.Main);
			}
			if ((Expansion & ExpansionType.Patch) == ExpansionType.Patch)
			{
				yield return GetAssetBundleURL(assetBundle, ExpansionType.Patch);
			}
			// We always fallback to the default location.
			yield return GetAssetBundleURL(assetBundle, ExpansionType.None);
		}
	}
}
