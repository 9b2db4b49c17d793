/*
 * Extends the timer and watch contracts with a read-only direction, wrap mode and duplex time
 * span.
 */
using System;


namespace BRARIMEX.Features.Timer
{
    public interface IDuplexTimer : ITimer, IWatch
    {
        TimerDirection Direction { get; }
        TimerWrapMode WrapMode { get; }
        TimeSpan DuplexTime { get; }
    }
}
