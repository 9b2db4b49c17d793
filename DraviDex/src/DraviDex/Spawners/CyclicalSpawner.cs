/*
 * Spawns its object repeatedly during a level. At level start it activates itself and runs a loop
 * that waits InitDelay, then spawns once every SpawnDelay seconds while the GameObject stays
 * active. A round is skipped whenever SpawningStopped, which subclasses override, returns true.
 * Position and rotation come from spawnPlacementSetup, and with Subspawner set each spawned object
 * gets a SubSpawner configured from subSpawnerEntry. Aborting the level deactivates the
 * GameObject, which ends the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DraviDex.Spawners
{
    public class CyclicalSpawner : FixedObjectSpawner
    {
        [SerializeField]
        public SpawnPlacementSetup spawnPlacementSetup;
        [SerializeField]
        public SpawnTimerSetup spawnTimerSetup;

        [SerializeField]
        public bool Subspawner;
        [SerializeField]
        public SubSpawnerEntry subSpawnerEntry;

        protected override void StaticLevelInteractionsLevelStarting(object sender, System.EventArgs eventArgs)
        {
            base.StaticLevelInteractionsLevelStarting(sender, eventArgs);
            // Activation must come first, because Unity refuses to start a coroutine on an
            // inactive GameObject.
            gameObject.SetActive(true);
            StartCoroutine(SpawnerCoroutine());
        }

        protected override void StaticLevelInteractionsOnOnLevelFinish(object sender, System.EventArgs eventArgs)
        {
            base.StaticLevelInteractionsOnOnLevelFinish(sender, eventArgs);
            gameObject.SetActive(false);
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual bool SpawningStopped()
        {
            return false;
        }

        IEnumerator SpawnerCoroutine()
        {
            yield return new WaitForSeconds(spawnTimerSetup.InitDelay);
            while (gameObject.activeSelf)
            {
                if (!SpawningStopped())
                {
                    GameObject mSpawned = Spawn(SpawnObject,
                        spawnPlacementSetup.SpawnPosition(transform, spawnPlacementSetup.RandomLocationOnGround),
                        spawnPlacementSetup.SpawnRotation(transform, spawnPlacementSetup.RandomRotation));
                    if (Subspawner)
                    {
                        AddSubSpawner(mSpawned);
                    }
                }
                // The delay is waited even on skipped rounds, so a stopped spawner rechecks
                // SpawningStopped once per SpawnDelay.
                yield return new WaitForSeconds(spawnTimerSetup.SpawnDelay);
            }
        }


        public void AddSubSpawner(GameObject pGameObject)
        {
            // Each call adds another SubSpawner component to the spawned object and hands it the
            // shared entry settings.
            var mSubSpawner = pGameObject.AddComponent<SubSpawner>();
            mSubSpawner.SubSpawnerEntry = subSpawnerEntry;
        }
    }
}
