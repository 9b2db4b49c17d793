// Stand-in for the Unity engine (UnityEngine): Screen, the display values, kept as set.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        static int sSleepTimeout = SleepTimeout.SystemSetting;
        public static int sleepTimeout { get { return sSleepTimeout; } set { sSleepTimeout = value; } }
    }
}
