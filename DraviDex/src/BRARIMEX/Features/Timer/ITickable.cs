/*
 * Contract for objects advanced by a Tick call with a current time, keeping a settable LastTick
 * and raising Ticked.
 */
namespace BRARIMEX.Features.Timer
{
    public interface ITickable
    {
        event TimerEventHandler Ticked;

        long LastTick { get; set; }

        void Tick(long currentTime);
    }
}
