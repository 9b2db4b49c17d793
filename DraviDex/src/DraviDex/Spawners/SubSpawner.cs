/*
 * Added to a freshly spawned object. After SubSpawnerEntry.Delay seconds it spawns one random
 * element of SubSpawnerEntry at the host's transform. If the host has a CharacterStatInteraction,
 * it then deals the host insta-death scene damage. A level abort destroys the host after 0.1
 * seconds, and disabling unhooks both handlers and removes this component.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Ninject.Activation;
using UnityEngine;

namespace DraviDex.Spawners
{
    public class SubSpawner : BaseSpawner
    {
        public SubSpawnerEntry SubSpawnerEntry;
        
        private CharacterStatInteraction mStats;

        public IEnumerator Start()
        {
            LevelEvents.OnLevelAborted += StaticLevelInteractionsOnOnLevelFinish;
            yield return new WaitForSeconds(SubSpawnerEntry.Delay);
            Spawn(SubSpawnerEntry.SpawnElements.GetRandom());

            mStats = gameObject.GetComponent<CharacterStatInteraction>();
            if (mStats != null)
            {
                mStats.OnDamageReceivedFromScene += StatsOnOnDamageReceivedFromScene;
                // The damage is Health + 1, one more than current health; for example, a host with
                // 50 health takes 51.
                mStats.ReceiveDamageFromScene(SceneDamagerType.InstaDeath, mStats.mLifeStats.Health + 1f);
            }

        }

        private void StaticLevelInteractionsOnOnLevelFinish(object sender, System.EventArgs eventArgs)
        {
            DynamicObject.Destroy(gameObject, 0.1f);
        }

        private void StatsOnOnDamageReceivedFromScene(SceneDamagerType pSceneDamagerType, float pDamage)
        {
            
        }

        private void OnDisable()
        {
            LevelEvents.OnLevelAborted -= StaticLevelInteractionsOnOnLevelFinish;
            if(mStats!=null)
            {
                mStats.OnDamageReceivedFromScene -= StatsOnOnDamageReceivedFromScene;
            }
            // Destroy(this) removes only this component, not the host GameObject.
            Destroy(this);
        }
    }
}
