/*
 * A cyclical spawner for mobs. Regular spawns pause while the level's mob cap is reached. While
 * enabled, it watches the registry's per-role counts, and whenever the mob count equals
 * LowestAmountOfMobsPossible it spawns one extra mob at a random ground spot with a random
 * heading, after a delay of zero to two seconds.
 */
using System;
using System.Collections;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using UnityEngine;

namespace DraviDex.Spawners
{
    public class NPCSpawner : CyclicalSpawner
    {
        public bool RespawnWhenAllDead;
        public int LowestAmountOfMobsPossible;

        /// <summary>
        /// Holds the registry subscription made in OnEnable, which replaces this initial empty
        /// instance. OnDisable disposes it.
        /// </summary>
        IDisposable mDisposable = new SerialDisposable();

        void OnEnable()
        {
            mDisposable = CreatureRegistry
                .CreatureRoleAmountFeed
                .Subscribe(
                    x =>
                    {
                        // Role arrives as an int, hence the cast. For example, with
                        // LowestAmountOfMobsPossible set to 0, an extra spawn starts each time the
                        // feed reports 0 mobs.
                        if (x.Role == (int)CreatureRole.Mob &&
                            x.Amount == LowestAmountOfMobsPossible)
                        {
                            ActionOnMobAbsence();
                        }
                    });
        }

        public bool MobLimitExceeded
        {
            get
            {
                // A maximum of -1 means no limit; otherwise spawning stops once the count reaches
                // the maximum.
                return LevelOperations.CurrentLevelInfo.Value.MaximumMobsOnLevel != -1 &&
                       CreatureRegistry.FindByRole(CreatureRole.Mob).Count >=
                       LevelOperations.CurrentLevelInfo.Value.MaximumMobsOnLevel;
            }
        }

        protected override bool SpawningStopped()
        {
            return MobLimitExceeded;
        }

        private void ActionOnMobAbsence()
        {
            // The float overload of Random.Range gives a delay between 0 and 2 seconds.
            StartCoroutine(SpawnWithDelay(UnityEngine.Random.Range(0.0f,2.0f)));
        }

        IEnumerator SpawnWithDelay(float pDelay)
        {
            yield return new WaitForSeconds(pDelay);
            // This spawn does not consult SpawningStopped, so it happens even when the mob cap is
            // reached.
            Spawn(SpawnObject, spawnPlacementSetup.SpawnPosition(transform, true),
                spawnPlacementSetup.SpawnRotation(transform, true));
        }

        protected override void OnDisable()
        {
 	        base.OnDisable();
            mDisposable.Dispose();
        }
    }
}
