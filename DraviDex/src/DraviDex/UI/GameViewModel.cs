/*
 * Handles in-game menu actions: saving, restarting, quitting and returning to the main menu.
 * BackToMenu subscribes two one-shot handlers, finishes the level and requests the "Main Menu"
 * level. The first handler shows a loading window that traces load progress and saves; the second
 * opens level selection and removes the loading display. Each handler unsubscribes itself when it
 * runs, so each call covers one transition.
 */
using System;
using UnityEngine;

namespace DraviDex.UI
{
    using DraviDex.Save;
    using VALTANIX;
    using BRARIMEX.Utils;
    using UniBinding;

    public class GameViewModel : ViewModel
    {
        public UITexture loadigScreen;

        public void BackToMenu()
        {
            LevelOperations.LevelChanging += this.OnLevelChanging;
            LevelEvents.OnLevelPreStart += this.OnLevelStarting;
            LevelEvents.FinishCurrentLevel();
            LevelOperations.ChangeLevel("Main Menu", null);
            Heyzap.Heyzap.Show();
        }

        public void Save()
        {
            SaveUtils.Save<PlayerSave>();
        }

        public void Replay()
        {
            LevelEvents.RestartLevel();
        }

        public void Quit()
        {
            Application.Quit();
        }

        public void SaveAndQuit()
        {
            // Saves first, because Quit ends the application.
            this.Save();
            this.Quit();
        }

        private void OnLevelChanging(object sender, EventArgs eventArgs)
        {
            LevelOperations.LevelChanging -= this.OnLevelChanging;

            UIWindow.CloseWindow("HUD");

            LoadingWindow loadingWindow = UIWindow.GetWindow<LoadingWindow>();
            // Both the window and the shared load progress are reset to 0 before tracing starts,
            // so the bar does not begin at the previous load's value.
            loadingWindow.Progress = 0f;
            LevelOperations.LevelLoadingProgress = 0f;
            loadingWindow.SpriteName = null;
            loadingWindow.OpenWindow();
            loadingWindow.StartTrace(() => LevelOperations.LevelLoadingProgress);

            this.Save();

            if (this.loadigScreen != null && this.loadigScreen.panel != null)
            {
                this.loadigScreen.panel.enabled = true;
            }
        }

        private void OnLevelStarting(object sender, EventArgs eventArgs)
        {
            LevelEvents.OnLevelPreStart -= this.OnLevelStarting;

            UIWindow.OpenWindow("Level Select");
            UIWindow.CloseWindow<LoadingWindow>();

            if (this.loadigScreen != null && this.loadigScreen.panel != null)
            {
                this.loadigScreen.panel.enabled = false;
            }
        }
    }
}
