/*
 * Three timer kinds: Watch, Timer and Duplex, with Watch as zero.
 */
namespace BRARIMEX.Features.Timer
{
    public enum TimerType
    {
        Watch,
        Timer,
        Duplex
    }
}
