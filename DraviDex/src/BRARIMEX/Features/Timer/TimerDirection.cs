/*
 * Counting direction, Up or Down, as exposed by duplex timers.
 */
namespace BRARIMEX.Features.Timer
{
    public enum TimerDirection
    {
        Up,
        Down
    }
}
