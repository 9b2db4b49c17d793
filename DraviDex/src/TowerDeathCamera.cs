/*
 * On OnLevelPreLost, shows this camera in slow motion while LevelEventsBlocked holds back level
 * conclusions, then restores time and the camera, unblocks, and loses the level.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class TowerDeathCamera : MonoBehaviour
{
    public float TimeScale = 0.5f;
    public float CameraEnableTime = 4;

    private void OnEnable()
    {
        camera.enabled = false;
        LevelEvents.OnLevelPreLost += LevelEventsOnOnLevelPreLost;
    }

    private void OnDisable()
    {
        LevelEvents.OnLevelPreLost -= LevelEventsOnOnLevelPreLost;
    }


    private void LevelEventsOnOnLevelPreLost(object sender, System.EventArgs e)
    {
        StartCoroutine(TowerDeathDelay());
    }

    private IEnumerator TowerDeathDelay()
    {
        LevelEvents.LevelEventsBlocked = true;
        camera.enabled = true; ///this camera is disabled by default
        Time.timeScale = TimeScale; //changing time and waiting for
        // WaitForSeconds counts scaled time, so multiplying by TimeScale keeps the real wait at
        // CameraEnableTime: 4 × 0.5 = 2 scaled seconds, which at half speed take 4 real seconds.
        yield return new WaitForSeconds(CameraEnableTime*TimeScale);
        Time.timeScale = 1;
        camera.enabled = false;
        // Must be cleared before LoseCurrentLevel, which returns at once while blocked.
        LevelEvents.LevelEventsBlocked = false;
        LevelEvents.LoseCurrentLevel();
    }
}
