/// <summary>
/// Importance of the request. Matters only for loadin through loading manager
/// </summary>
public enum ResourceLoadImportance
{
    /// <summary>
    /// Zero default, so an unset importance reads as None.
    /// </summary>
    None,
    LoadBeforeMenu,
    LoadBeforeLevel
}
