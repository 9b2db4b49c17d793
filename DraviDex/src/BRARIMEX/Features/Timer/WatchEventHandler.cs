/*
 * Event signature for watch events, passing the watch and signal time.
 */
using System;


namespace BRARIMEX.Features.Timer
{
    public delegate void WatchEventHandler(IWatch sender, DateTime signalTime);
}
