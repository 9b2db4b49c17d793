/*
 * Event-only subset of the watch contract, for code that only subscribes.
 */
namespace BRARIMEX.Features.Timer
{
    public interface IWatchEvents
    {
        event WatchEventHandler Started;
        event WatchEventHandler Stopped;
        event WatchEventHandler Reseted;
    }
}
