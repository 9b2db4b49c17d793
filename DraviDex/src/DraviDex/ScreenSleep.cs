/*
 * On Awake, keeps the device screen from sleeping when neverSleep is set, and otherwise restores
 * the system sleep setting.
 */
using UnityEngine;

namespace DraviDex
{
    public class ScreenSleep : MonoBehaviour
    {
        public bool neverSleep;

        public void Awake()
        {
            Screen.sleepTimeout = neverSleep ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
        }
    }
}
