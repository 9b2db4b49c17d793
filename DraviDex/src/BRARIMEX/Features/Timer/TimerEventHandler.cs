/*
 * Event signature for timer events, passing the timer and signal time.
 */
using System;


namespace BRARIMEX.Features.Timer
{
    public delegate void TimerEventHandler(ITimer sender, DateTime signalTime);
}
