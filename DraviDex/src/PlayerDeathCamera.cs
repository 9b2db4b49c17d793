using System.Collections;
using System.Linq;
using DraviDex;
using DraviDex.Spawners;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class PlayerDeathCamera : MonoBehaviour
{
    public static event PlayerDeath OnPlayerDeath;

    #region Member variables
    private float TimeScale = 0.3f;
    private float UnmodifiedPauseTime = 12f;
    private float DefaultHeight = 16f;
    private float MaxDive = 10f;
    #endregion
    #region Private properties

    private CharacterStatInteraction mCharacterStatInteraction
    {
        get
        {
            var creaturesWithRoleHero = CreatureRegistry.FindByRole(CreatureRole.Player);
            if (creaturesWithRoleHero == null || creaturesWithRoleHero.Count == 0)
            {
                Debug.Log("No players found");
                return null;
            }
            return creaturesWithRoleHero.FirstOrDefault().Stats;
        }
    }
    #endregion
    #region Unity callbacks

    private void OnEnable()
    {
        GameEvents.PlayerPreDeath += GameEventsOnOnPlayerPreDeath;
        GameEvents.OnPlayerRespawn += GameEventsOnOnPlayerRespawn;
    }

    private void OnDestroy()
    {
        GameEvents.PlayerPreDeath -= GameEventsOnOnPlayerPreDeath;
        GameEvents.OnPlayerRespawn -= GameEventsOnOnPlayerRespawn;
    }
    #endregion

    #region Event callbacks
    private void GameEventsOnOnPlayerRespawn(CharacterStatInteraction pCharacterStatInteraction)
    {
        camera.enabled = false;
    }

    private void LevelEventsOnOnLevelAborted(object sender, System.EventArgs eventArgs)
    {
        transform.position = new Vector3(transform.position.x, mCharacterStatInteraction.transform.position.y + DefaultHeight, transform.position.z);
    }

    private void GameEventsOnOnPlayerPreDeath(CharacterStatInteraction pCharacterStatInteraction)
    {
        StartCoroutine(PlayerDeathDelay());           
    }
    #endregion

    private IEnumerator PlayerDeathDelay()
    {
        // Waits one frame so the player's death has been processed before the player is looked up
        // again.
        yield return new WaitForEndOfFrame(); //wait for player to be destroyed into a ghost
        if (mCharacterStatInteraction != null)
        {
            transform.position = mCharacterStatInteraction.transform.position + Vector3.up*DefaultHeight;
            // Blocks level conclusion during the dive so that a win or loss cannot interrupt it.
            LevelEvents.LevelEventsBlocked = true;
            Time.timeScale = TimeScale;
            camera.enabled = true;

            // The estimate is half the current frame rate, capped at the target frame rate. For
            // example, at 60 fps with a target of 60: mFps is 30, mFrameCount = 12*0.3*30 = 108
            // frames, and each frame moves 10/108 ≈ 0.093 units; the default target -1 sets no cap.
            float mFps = Mathf.Clamp(1f/Time.deltaTime, 0, Application.targetFrameRate > 0 ? Application.targetFrameRate : float.MaxValue)/2f;

            // If mFrameCount is 0, as under about half a frame per second, the division gives
            // infinity and the loop is skipped.
            int mFrameCount = (int) (UnmodifiedPauseTime*TimeScale*mFps);
            float mMovementPerFrame = MaxDive/mFrameCount;

            for (int j = 0; j < mFrameCount; j++)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y - mMovementPerFrame,
                    transform.position.z);
                yield return new WaitForEndOfFrame();
            }

            Time.timeScale = 1;
            camera.enabled = false;
            LevelEvents.LevelEventsBlocked = false;
        }
        // Raised even when no player was found, in which case the argument is null.
        if (OnPlayerDeath != null)
            OnPlayerDeath(mCharacterStatInteraction);
    }
}
