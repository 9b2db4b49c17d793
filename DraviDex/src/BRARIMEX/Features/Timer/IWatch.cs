/*
 * Stopwatch-style contract with Start, Stop, Reset and Restart calls, matching Started, Stopped
 * and Reseted events, a running flag, and elapsed time both as a span and as raw ticks.
 */
using System;


namespace BRARIMEX.Features.Timer
{
    public interface IWatch
    {
        event WatchEventHandler Started;
        event WatchEventHandler Stopped;
        event WatchEventHandler Reseted;

        TimeSpan ElapsedTime { get; }
        long ElapsedTicks { get; }

        bool IsRunning { get; }

        void Start();
        void Stop();
        void Reset();
        void Restart();
    }
}
