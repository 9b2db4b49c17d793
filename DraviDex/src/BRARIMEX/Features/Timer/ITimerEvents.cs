/*
 * Event-only view of a timer: the watch events plus Elapsed.
 */
namespace BRARIMEX.Features.Timer
{
    public interface ITimerEvents : IWatchEvents
    {
        event TimerEventHandler Elapsed;
    }
}
