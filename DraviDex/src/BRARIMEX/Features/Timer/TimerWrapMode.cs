/*
 * Wrap modes exposed by duplex timers: Once, Loop or PingPong.
 */
namespace BRARIMEX.Features.Timer
{
    public enum TimerWrapMode
    {
        Once,
        Loop,
        PingPong
    }
}
