/*
 * Maps a service type to an ITickService. None gives null, so callers must check for it. Unity3D
 * gives the shared UTickService, which is created on first use. The other types throw.
 */
using System;

namespace BRARIMEX.Features.Timer
{
    public class TickServiceFactory
    {
        public static ITickService GetService(TickServiceType serviceType)
        {
            switch (serviceType)
            {
                case TickServiceType.None:
                    return null;
                case TickServiceType.System:
                    throw new NotImplementedException("Not implemented service factory: " + serviceType);
                case TickServiceType.Unity3D:
                    return UTickService.Get();
                case TickServiceType.Other:
                    throw new NotImplementedException("Not implemented service factory: " + serviceType);
                default:
                    throw new ArgumentOutOfRangeException("serviceType");
            }
        }
    }
}
