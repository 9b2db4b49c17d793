/// <summary>
/// Holds a settable default URL.
/// </summary>
public interface IPlatformAssetsSettings
{
    #region Public Properties
    string DefaultURL { get; set; }
    #endregion
}
