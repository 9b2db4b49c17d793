namespace BRARIMEX.Features.Timer
{
    /// <summary>
    /// None is the default value of a field that was never assigned.
    /// </summary>
    public enum TickServiceType
    {
        None,
        System,
        Unity3D,
        Other
    }
}
