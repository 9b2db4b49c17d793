/*
 * Pauses the game while any UIPause component is enabled. Each enable and disable moves a shared
 * count, and every change calls Pause, or Resume when the count reaches 0; e.g. with two open,
 * closing one still leaves the game paused.
 */
using UnityEngine;

namespace DraviDex.UI
{
    public class UIPause : MonoBehaviour
    {
        private static int mPauseCount;

        public static int PauseCount
        {
            get { return mPauseCount; }
            private set
            {
                mPauseCount = Mathf.Max(0, value);

                if (mPauseCount == 0)
                {
                    BRARIMEX.GameFlow.Resume();
                }
                else
                {
                    BRARIMEX.GameFlow.Pause();    
                }
            }
        }

        public void OnEnable()
        {
            PauseCount++;
        }

        public void OnDisable()
        {
            PauseCount--;
        }
    }
}
