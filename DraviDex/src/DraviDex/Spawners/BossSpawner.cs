/*
 * Spawns its fixed object once per level start, after SpawnDelay seconds. Aborting the level
 * cancels a spawn that is still waiting.
 */
using System;
using System.Collections;
using UnityEngine;

namespace DraviDex.Spawners
{
    public class BossSpawner : FixedObjectSpawner
    {
        public float SpawnDelay;

        protected override void StaticLevelInteractionsLevelStarting(object sender, System.EventArgs eventArgs)
        {
            // The coroutine is started by name so that StopCoroutine with the same string can
            // cancel it when the level is aborted.
            StartCoroutine("SpawnWithDelay");
        }

        protected override void StaticLevelInteractionsOnOnLevelFinish(object sender, System.EventArgs eventArgs)
        {
            base.StaticLevelInteractionsOnOnLevelFinish(sender,eventArgs);
            StopCoroutine("SpawnWithDelay");
        }

        private IEnumerator SpawnWithDelay()
        {
            yield return new WaitForSeconds(SpawnDelay);
            Spawn(SpawnObject);
        }
    }
}
