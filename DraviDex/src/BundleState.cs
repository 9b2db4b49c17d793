/// <summary>
/// Lists the load states an asset bundle can be in, including failure.
/// </summary>
public enum BundleState
{
    Unloaded,
    Loading,
    Loaded,
    FailedToLoad
}
