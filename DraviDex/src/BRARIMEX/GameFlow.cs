using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BRARIMEX
{
    /// <summary>
    /// Represents a game-flow dependent service, which is automatically registered.
    /// </summary>
    public class GameFlow : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Every live GameFlow component adds itself in Awake and leaves in OnDestroy; Pause and
        /// Resume walk this set and skip entries Unity reports as destroyed.
        /// </summary>
        private static readonly HashSet<GameFlow> Registry = new HashSet<GameFlow>();
        #endregion


        // -----------------------
        #region Events
        /// <summary>
        /// Occurs when someone enters to Pause-state.
        /// </summary>
        public static event PauseEventDelegate Paused;
        #endregion


        #region Properties
        /// <summary>
        /// Gets or sets a last time scale value.
        /// </summary>
        public static float LastTimeScale { get; private set; }

        /// <summary>
        /// Gets or sets a value that can identify a current state.
        /// </summary>
        public static bool IsPaused
        {
            // Paused state is read straight from the engine time scale, so anything that sets
            // Time.timeScale to zero counts as paused even without Pause being called.
            get { return Time.timeScale <= 0.0f; }
            set
            {
                // Setting the same state again is harmless, because Pause and Resume both return
                // early when nothing would change.
                if (value)
                {
                    Pause();
                }
                else
                {
                    Resume();
                }
            }
        }
        #endregion


        // -----------------------
        #region Methods
        /// <summary>
        /// Enters to Pause-state.
        /// </summary>
        public static void Pause()
        {
            // clear state check
            if (IsPaused)
            {
                return;
            }

            // The scale before pausing is kept so Resume can restore it, e.g. a 0.5 slow-motion
            // scale comes back as 0.5 rather than 1.
            LastTimeScale = Time.timeScale;
            Time.timeScale = 0.0f;

            // Listeners are told after the time scale changes, so IsPaused already reads true
            // inside OnPause.
            foreach (var instance in Registry.Where(x => x != null))
            {
                instance.OnPause(IsPaused);
            }

            RaisePausedEvent();
        }

        /// <summary>
        /// Exits from Pause-state.
        /// </summary>
        public static void Resume()
        {
            // clear state check
            if (!IsPaused)
            {
                return;
            }

            // If something else changed the time scale while paused, that value is lost and
            // LastTimeScale wins.
            Time.timeScale = LastTimeScale;

            foreach (var instance in Registry.Where(x => x != null))
            {
                instance.OnPause(IsPaused);
            }

            RaisePausedEvent();
        }

        /// <summary>
        /// Closes game application.
        /// </summary>
        public static void Quit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Restarts a game level.
        /// </summary>
        public static void RestartLevel()
        {
            CreatureRegistry.ClearRegistry();
            // The creature registry is cleared before the reload so the reloaded scene starts
            // without entries from the old one.
            Application.LoadLevel(Application.loadedLevel);
        }

        #region Helpers

        /// <summary>
        /// Raised after every registered component has had OnPause, with the state that is now in
        /// effect.
        /// </summary>
        private static void RaisePausedEvent()
        {
            if (Paused != null)
            {
                Paused.Invoke(IsPaused);
            }
        }
        #endregion
        #endregion


        // -----------------------
        #region Unity-Callbacks
        public virtual void Awake()
        {
            Registry.Add(this);
        }

        public virtual void OnDestroy()
        {
            Registry.Remove(this);
        }
        #endregion


        // -----------------------
        #region User-Callbacks
        /// <summary>
        /// Called when someone enters to Pause-state.
        /// </summary>
        public virtual void OnPause(bool isPaused)
        {
        }
        #endregion
    }
}
