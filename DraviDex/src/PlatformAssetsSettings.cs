/// <summary>
/// Represents settings for the platform assets.
/// </summary>
public class PlatformAssetsSettings : IPlatformAssetsSettings
{
	/// <summary>
	/// Gets or sets the default URL for the current platform of the application.
	/// </summary>
	public virtual string DefaultURL { get; set; }
}
