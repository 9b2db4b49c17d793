// Stand-in for the Unity engine (UnityEngine): Input, which answers what a host or a test sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // Mouse buttons released, set by a host or a test; they count for the next frame only.
        public static readonly HashSet<int> MouseButtonsUp = new HashSet<int>();

        public static bool GetMouseButtonUp(int button)
        {
            return MouseButtonsUp.Contains(button);
        }

        internal static void EndFrame()
        {
            MouseButtonsUp.Clear();
        }

        internal static void Reset()
        {
            MouseButtonsUp.Clear();
        }
    }
}
