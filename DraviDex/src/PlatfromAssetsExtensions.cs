using System;
using UnityEngine;

/// <summary>
/// Provides extension methods for <see cref="IPlatformAssets"/> objects.
/// </summary>
public static class PlatfromAssetsExtensions
{
	#region Methods

	/// <summary>
	/// Tries to get the asset bundle URL for the given assetBundle with the provided platform assets. 
	/// </summary>
	/// <param name="platformAssets">The platform assets.</param>
	/// <param name="assetBundle">The asset bundle.</param>
	/// <param name="url">The URL of the asset bundle if found.</param>
	/// <returns><c>True</c> if <paramref name="assetBundle"/> is found; otherwise, <c>false</c>.</returns>
	public static bool TryGetAssetBundleURL(this IPlatformAssets platformAssets, string assetBundle, out string url)
	{
		// Every failure, including a missing file, becomes false.
		try
		{
			url = platformAssets.GetAssetBundleURL(assetBundle);
			return true;
		}
		catch (Exception exception)
		{
			// On failure the out value holds the error message, not a URL, so callers must check
			// the return value.
			url = exception.Message;
			return false;
		}
	}

	/// <summary>
	/// Returns an asset bundle from cache or downloads it.
	/// This function needs to be called before Unity tries to access the assets from the asset bundle.
	/// </summary>
	/// <remarks>
	/// WWW.LoadFromCache automatically tries to update the cached version if a new version is specified.
	/// 'The version' is an incrementing number which is completely under your control. You can use this system
	/// to load specific versions of assets that your game needs.Before loading, the version of the asset bundle 
	/// that is stored in the cache is checked. If the version number is different, the asset bundle is updated 
	/// from the server (the new version is downloaded). If the version number hasn't changed, the previously 
	/// cached version of the asset bundle will be loaded.
	/// The version number cannot be decremented; only versions greater than the cached version are considered 
	/// to be new. If a version less than the cached version is specified, the cached version will always be used.
	/// When using this function, take care to ensure that the version numbers you supply are intentionally 
	/// being incremented - you could inadvertently stop your users from updating an asset if you hard-code
	/// zero as the version number and later want to update the asset. This can only be solved by the user deleting 
	/// the cached files, which is not a reasonable expectation.Similarly, the checksum value cannot be used to 
	/// prevent an asset from being updated; the checksum is only interpreted as a sentinel in case the downloaded 
	/// bundle is corrupt.
	/// When a new version is successfully downloaded, it overwrites the cached version on disk. Bundles downloaded 
	/// with LoadFromCacheOrDownload are not stored in memory; once unloaded, the bundle is gone. Accessing a bundle 
	/// again after the initial unload will result in the bundle being loaded from disk.
	/// </remarks>
	/// <param name="platformAssets">The platform assets.</param>
	/// <param name="assetBundle">The URL of the asset bundle asset to download. From files this points to the last generated asset bundle. Can be a local IOS or android file.</param>
	/// <param name="version">Version number for the asset bundle. Only version a greater than the cached version are considered new.</param>
	/// <param name="checksum">CRC used to check asset bundle has downloaded correctly.</param>
	/// <returns>The asset bundle request.</returns>
	public static WWW LoadFromCacheOrDownload(this IPlatformAssets platformAssets, string assetBundle,
		int version, uint checksum = 0)
	{
		return platformAssets.LoadAssetBundle(assetBundle, version, checksum);
	}

	/// <summary>
	/// Loads the asset bundle for the given <paramref name="platformAssets"/> object and loads the given 
	/// asset bundle found by the internal <see cref="PlatformAssets.GetAssetBundleURL"/> method.
	/// </summary>
	/// <param name="platformAssets">The platform assets.</param>
	/// <param name="assetBundle">The asset bundle.</param>
	/// <returns>The asset bundle request.</returns>
	public static WWW LoadAssetBundle(this IPlatformAssets platformAssets, string assetBundle)
	{
		// A version of -1 means no caching: this always makes a plain WWW request.
		return platformAssets.LoadAssetBundle(assetBundle, -1, 0);
	}

	/// <summary>
	/// Loads the asset bundle for the given <paramref name="platformAssets"/> object and loads the given 
	/// asset bundle found by the internal <see cref="PlatformAssets.GetAssetBundleURL"/> method.
	/// </summary>
	/// <param name="platformAssets">The platform assets.</param>
	/// <param name="assetBundle">The asset bundle.</param>
	/// <param name="version">The version.</param>
	/// <param name="checksum">The optional checksum.</param>
	/// <returns>The asset bundle request.</returns>
	public static WWW LoadAssetBundle(this IPlatformAssets platformAssets, string assetBundle,
		int version, uint checksum)
	{
		// URL lookup runs first and throws if the bundle cannot be found, before any request
		// starts.
		string mUrl = platformAssets.GetAssetBundleURL(assetBundle);

		// We have no version, thus we are not loading from cache. (NoCache).
		if (version < 0)
		{
			return new WWW(mUrl);
		}
		// Checksum and version were provided, so we can check hashing of the result.
		if (checksum != 0)
		{
			return WWW.LoadFromCacheOrDownload(mUrl, version, checksum);
		}

		// We have a version, so we expect the response to be cached of a
		// previous session, and loaded from cache.
		return WWW.LoadFromCacheOrDownload(mUrl, version);
	}

	#endregion
}
