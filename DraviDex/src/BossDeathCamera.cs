/*
 * Plays a slow-motion camera shot of the boss when a DefeatBoss level is about to be won, then
 * wins the level. The coroutine places this camera behind and beside the player, aims it at the
 * boss, slows time, drifts sideways for a fixed number of frames, restores time and turns the
 * camera off. Level events are blocked during the shot. If either the boss or the player cannot be
 * found, the shot is skipped and the level is won at once.
 */
using Ninject;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[RequireComponent( typeof( Camera ) )]
public class BossDeathCamera : MonoBehaviour
{
    /// <summary>
    /// Static and looked up again on every read, returning the first registered boss's stats or
    /// null.
    /// </summary>
    public static CharacterStatInteraction mBossStats
    {
        get
        {
            CreatureRegistryElement mBossElement = CreatureRegistry.FindByRole( CreatureRole.Boss ).FirstOrDefault();
            if (mBossElement == null)
            {
                Debug.Log( "Creature " + CreatureRole.Boss + " not found " );
                return null;
            }
            return mBossElement.Stats;
        }
    }
    private CharacterStatInteraction mPlayerStats
    {
        get
        {
            ICollection<CreatureRegistryElement> mPlayerElements = CreatureRegistry.FindByRole( CreatureRole.Player );
            if (mPlayerElements == null || mPlayerElements.Count == 0)
            {
                Debug.Log( "No players found" );
                return null;
            }
            return mPlayerElements.FirstOrDefault().Stats;
        }
    }
    public float TimeScale =0.3f;
    public float UnmodifiedPauseTime = 12f;
    public float mMaxDive = 5f;

    private void OnEnable()
    {
        camera.enabled = false;
        LevelEvents.OnLevelPreWon += LevelEventsOnOnLevelPreWon;

    }

    private void OnDisable()
    {
        LevelEvents.OnLevelPreWon -= LevelEventsOnOnLevelPreWon;
    }

    private void LevelEventsOnOnLevelPreWon ( object sender, System.EventArgs eventArgs )
    {
        if ( LevelOperations.CurrentLevelInfo.Value.LevelMissionType == LevelMissionType.DefeatBoss)
        {
            StartCoroutine( BossDeathDelay() );
        }
    }

    private IEnumerator BossDeathDelay()
    {
        camera.enabled = true;
        CharacterStatInteraction mStats = mBossStats;
        if ( mStats != null && mPlayerStats != null )
        {
            LevelEvents.LevelEventsBlocked = true;
            this.transform.position = mPlayerStats.transform.position;
            this.transform.forward = mPlayerStats.transform.forward;
            // Starting from the player: 3 units back along the player's facing, 3 to the right,
            // then 4 up, before turning to face the boss.
            this.transform.position -= this.transform.forward*3.0f;
            this.transform.position += this.transform.right*3.0f;
            this.transform.position = new Vector3( this.transform.position.x , this.transform.position.y + 4f , this.transform.position.z );

            this.transform.forward = mStats.transform.position - this.transform.position;
            camera.enabled = true;
            Time.timeScale = TimeScale;
            

            // Half the current frame rate, capped at targetFrameRate when one is set (the default
            // -1 sets none).
            float mFps = Mathf.Clamp( (1.0f/Time.deltaTime), 0, Application.targetFrameRate > 0 ? Application.targetFrameRate : float.MaxValue ) / 2;
            // Example: a frame time of 1/60 s with no target frame rate gives mFps 30, so 12 × 0.3
            // × 30 = 108 frames, and 5 / 108 ≈ 0.046 units of leftward drift per frame.
            int mFramesToRun = (int)( UnmodifiedPauseTime * TimeScale * mFps );
            float mMovementPerFrame = mMaxDive/mFramesToRun;
            for (int i =0; i<mFramesToRun; ++i)
            {
                this.transform.position -= this.transform.right*mMovementPerFrame;
                yield return new WaitForEndOfFrame();
            }
            Time.timeScale = 1f;
            camera.enabled = false;
            LevelEvents.LevelEventsBlocked = false;
        }
        // Reached whether or not the shot played, and after events are unblocked.
        LevelEvents.WinCurrentLevel();
        yield return null;
    }
}
