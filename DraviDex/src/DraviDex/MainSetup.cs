/*
 * Starts the game: Start hands the license key to GooglePlayDownloader.Setup and, when autoLoad is
 * set, waits half a second before AutoLoad either loads nextLevel at once or only after
 * GooglePlayDownloader.Fetch calls back. LoadLevel begins an async load, additive or replacing,
 * and hands its progress to a LoadingWindow. With enableGUI set, an immediate-mode panel offers
 * the same download and load by hand.
 */
using System.Collections;
using DraviDex.UI;
using UnityEngine;

namespace DraviDex
{
    public class MainSetup : MonoBehaviour
    {
        private const string PublicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

        public string nextLevel = "Main Menu";
        public bool enableGUI;
        public bool autoLoad;
        public bool skipDownload;
        public bool additive;

        /// <summary>
        /// Start runs as a coroutine so the auto load can wait half a second.
        /// </summary>
        public IEnumerator Start()
        {
            GooglePlayDownloader.Setup(PublicKey);

            if (autoLoad)
            {
                yield return new WaitForSeconds(0.5f);
                AutoLoad(nextLevel);
            }
        }

        public void OnGUI()
        {
            if (!enableGUI)
                return;

            if (GUILayout.Button("Download", GUILayout.Width(100)))
                Download();

            if (GUILayout.Button("Load Level", GUILayout.Width(100)))
                LoadLevel(nextLevel);

            GUILayout.BeginHorizontal();
            GUILayout.Label("Next Level:");
            // The returned text replaces nextLevel every frame, so edits change which level the
            // Load Level button loads.
            nextLevel = GUILayout.TextField(nextLevel);
            GUILayout.EndHorizontal();
        }

        public void Download()
        {
            // No completion callback is given, so a manual download does not load a level; the
            // Load Level button does that.
            GooglePlayDownloader.Fetch(null);
        }

        public void LoadLevel(string levelName)
        {
            // Loading starts before the loading window opens. The window only reports progress.
            AsyncOperation operation = additive
                ? Application.LoadLevelAdditiveAsync(levelName)
                : Application.LoadLevelAsync(levelName);

            LoadingWindow wnd = VALTANIX.UIWindow.GetWindow<LoadingWindow>();

            // Without a loading window the level still loads, but nothing destroys this object or
            // reports progress.
            if (wnd == null)
                return;

            // Once the slider reaches 1.0, this setup object and the loading window are both
            // destroyed.
            wnd.Complete += delegate(LoadingWindow window)
            {
                Destroy(gameObject);
                window.DestroyWindow();
            };
            wnd.OpenWindow();
            wnd.StartTrace(() => operation.progress);
        }

        private void AutoLoad(string levelName)
        {
            if (skipDownload)
                LoadLevel(levelName);
            else
                GooglePlayDownloader.Fetch(() => LoadLevel(levelName));
        }
    }
}
