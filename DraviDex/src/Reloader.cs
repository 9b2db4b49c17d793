/*
 * Debug overlay with two immediate-mode buttons: Restart reloads the current level by name through
 * LevelOperations.ChangeLevel, and Pause flips the Paused flag and sets game time scale to match.
 */
using UnityEngine;

public class Reloader : MonoBehaviour
{
    public bool Paused;

    private void Awake()
    {
    }
	
    void Start()
    {
    }

    void Update()
    {

    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 50, 50), "Restart"))
            LevelOperations.ChangeLevel(LevelOperations.CurrentLevelInfo.Value.LevelName);

        if (GUI.Button(new Rect(10, 50, 50, 50), "Pause"))
        {
            Paused = !Paused;
            // Toggles between timeScale 0, which freezes scaled time, and 1.
            Time.timeScale = Paused ? 0 : 1;
        }
    }
}
