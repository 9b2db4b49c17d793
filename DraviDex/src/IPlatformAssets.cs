/// <summary>
/// Adds building an asset bundle URL from a bundle name to the inherited default URL setting.
/// </summary>
public interface IPlatformAssets : IPlatformAssetsSettings
{
    #region Public Methods
    string GetAssetBundleURL(string assetBundle);
    #endregion
}
