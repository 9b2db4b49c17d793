// Stand-in for the Unity engine (UnityEngine): Time, the clock the frame loop advances by a fixed step.
namespace UnityEngine
{
    public static class Time
    {
        static float sTimeScale = 1f;
        static float sDeltaTime;
        static float sFixedAccumulator;
        static bool sInFixedStep;

        public static int frameCount { get; private set; }
        /// <summary>
        /// Keeps the frame's time during fixed steps, whereas Unity reports fixedTime from inside
        /// FixedUpdate.
        /// </summary>
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        static float sFixedDeltaTime = 0.02f;
        public static float fixedDeltaTime { get { return sFixedDeltaTime; } set { sFixedDeltaTime = value; } }
        public static float smoothDeltaTime { get; private set; }

        public static float deltaTime
        {
            get { return sInFixedStep ? fixedDeltaTime : sDeltaTime; }
        }

        public static float timeScale
        {
            get { return sTimeScale; }
            set { sTimeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            sTimeScale = 1f;
            sDeltaTime = 0f;
            sFixedAccumulator = 0f;
            sInFixedStep = false;
            frameCount = 0;
            time = 0f;
            realtimeSinceStartup = 0f;
            smoothDeltaTime = 0f;
            fixedDeltaTime = 0.02f;
        }

        internal static void BeginFrame()
        {
            frameCount++;
            // Advances by the fixed frame step, not by the wall clock, unlike Unity, where this is
            // real time.
            realtimeSinceStartup += Engine.FrameStep;
            sDeltaTime = Engine.FrameStep * sTimeScale;
            time += sDeltaTime;
            smoothDeltaTime = frameCount == 1 ? sDeltaTime : smoothDeltaTime + (sDeltaTime - smoothDeltaTime) * 0.2f;
            sFixedAccumulator += sDeltaTime;
        }

        // True while a fixed step is due; during it deltaTime is fixedDeltaTime.
        internal static bool BeginFixedStep()
        {
            if (fixedDeltaTime <= 0f || sFixedAccumulator < fixedDeltaTime)
            {
                return false;
            }
            sFixedAccumulator -= fixedDeltaTime;
            sInFixedStep = true;
            return true;
        }

        internal static void EndFixedSteps()
        {
            sInFixedStep = false;
        }
    }
}
