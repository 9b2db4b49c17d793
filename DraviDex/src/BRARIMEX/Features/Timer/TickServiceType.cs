using UnityEngine;

namespace BRARIMEX.Features.Timer
{
    /// <summary>
    /// Represents a type of tick service.
    /// </summary>
    public enum TickServiceType
    {
        /// <summary>
        /// None makes the factory return null.
        /// </summary>
        None,
        System,
        Unity3D,
        Other
    }
}
