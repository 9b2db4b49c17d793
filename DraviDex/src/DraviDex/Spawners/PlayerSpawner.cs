/*
 * Creates and replaces the player character. The first enabled instance becomes the static
 * Instance that every static spawn goes through. At level pre-start it spawns the player at its
 * own transform, and on abort it deactivates itself. Setting PlayerModelName, from code or from
 * the equipment proxy's Skin, swaps the model: ChangeModel raises ModelChanging, destroys the
 * current player and spawns the new model at the old position and rotation. Spawns outside a model
 * swap add the respawn invulnerability perk, except in main-menu levels.
 */
using System;
using System.Linq;
using Ninject;
using BRARIMEX.Reactive.Extensions;
using UnityEngine;
using UNinja;

namespace DraviDex.Spawners
{
    public class PlayerSpawner : BaseSpawner
    {
        /// <summary>
        /// True while the player is being respawned for a model swap; it suppresses respawn
        /// invulnerability and is reset once that spawn is done, on death or on destroy.
        /// </summary>
        public static bool ChangingModels;
        public static PlayerSpawner Instance;

        /// <summary>
        /// The one live player object that the static methods share. It is null until the first
        /// spawn.
        /// </summary>
        private static GameObject SpawnedPlayer;

        public virtual void Awake()
        {
            LevelEvents.OnLevelPreStart += StaticLevelInteractionsLevelPreStarting;
            LevelEvents.OnLevelAborted += StaticLevelInteractionsOnOnLevelFinish;
        }

        public virtual void OnDestroy()
        {
            LevelEvents.OnLevelPreStart -= StaticLevelInteractionsLevelPreStarting;
            LevelEvents.OnLevelAborted -= StaticLevelInteractionsOnOnLevelFinish;
            ChangingModels = false;
        }

        public static GameObject CharacterModel
        {
            get { return StaticResourceManager.ResourceManager.GetCharacterModel(mPlayerModelName); }
        }

        /// <summary>
        /// The default model name, used until the equipment proxy supplies a skin.
        /// </summary>
        private static string mPlayerModelName = "DraviDex";
        public static string PlayerModelName
        {
            get { return mPlayerModelName; }
            set
            {
                // Every assignment respawns the player, even when the value is unchanged. Before
                // the first spawn, ChangeModel returns early and only the name is stored.
                mPlayerModelName = value;
                ChangeModel();
            }
        }

        public static event EventHandler ModelChanging;

        public static void ChangeModel()
        {
            // With no player yet there is nothing to swap, and the next SpawnPlayer picks up the
            // new name.
            if (SpawnedPlayer == null)
            {
                return;
            }
            ChangingModels = true;
            if (ModelChanging != null)
            {
                // Handlers receive a null sender and null arguments.
                ModelChanging(null,null);
            }
            SpawnPlayer(true);
            // Resetting the flag lets later ordinary respawns get invulnerability again.
            ChangingModels = false;
        }

        public static void SpawnPlayer(bool pSameSpot)
        {
            // These defaults matter only when pSameSpot is true but no player existed; the new
            // player then lands at the world origin with no rotation.
            Vector3 mOldPosition = Vector3.zero;
            Quaternion mOldRotation = Quaternion.identity;
            if (SpawnedPlayer != null)
            {
                mOldPosition = SpawnedPlayer.transform.position;
                mOldRotation = SpawnedPlayer.transform.rotation;
                // The old player is destroyed with zero delay before its replacement is spawned.
                DynamicObject.Destroy(SpawnedPlayer, 0.0f);
            }
            // This relies on Instance having been set by an earlier OnEnable.
            SpawnedPlayer = Instance.Spawn(PlayerModelName);
            if (pSameSpot)
            {
                // This overrides the spawner-transform placement that Spawn applied.
                SpawnedPlayer.transform.position = new Vector3(mOldPosition.x, mOldPosition.y, mOldPosition.z);
                SpawnedPlayer.transform.rotation = mOldRotation;
            }

            if (!ChangingModels)
            {
                ApplyRespawnInvul();
            }
        }

        void OnEnable()
        {
            // Only the first enabled spawner takes the static slot, but later ones still read the
            // skin and subscribe to events.
            if (Instance == null)
            {
                Instance = this;
            }
            var mSkinProxy = UKernel.Locator.Get<IEquipmentProxy>();
            if (mSkinProxy != null)
            {
                // This assignment goes through the setter and so calls ChangeModel, which respawns
                // only if a player already exists.
                PlayerModelName = mSkinProxy.Skin;
                mSkinProxy.OnPropertyChanged(a => a.Skin, OnChanged);
            }
            GameEvents.OnPlayerDeath += GameEventsOnOnPlayerDeath;
        }

        private void GameEventsOnOnPlayerDeath(CharacterStatInteraction pCharacterStatInteraction)
        {
            // Clears the swap flag so that a respawn after death gets invulnerability.
            ChangingModels = false;
        }

        private void OnChanged(IEquipmentProxy skinProxy)
        {
            PlayerModelName = skinProxy.Skin;
        }

        protected void StaticLevelInteractionsOnOnLevelFinish(object sender, System.EventArgs eventArgs)
        {
            gameObject.SetActive(false);
        }

        protected void StaticLevelInteractionsLevelPreStarting(object sender, System.EventArgs eventArgs)
        {
            SpawnPlayer(false);
        }

        public static void ApplyRespawnInvul()
        {
            // The perk is added only when level info exists and the mission type is not MainMenu;
            // in a MainMenu level no perk is added.
            if(LevelOperations.CurrentLevelInfo!=null 
                && LevelOperations.CurrentLevelInfo.Value.LevelMissionType != LevelMissionType.MainMenu)
            {
                var mCharacterPerkManager = SpawnedPlayer.GetComponent<CharacterPerkManager>();
                if (mCharacterPerkManager != null)
                {
                    // If no perk has that name, FirstOrDefault passes null to Add.
                    mCharacterPerkManager.Add(PerkInfoHolder.Instance.perkInfos.FirstOrDefault(item => item.PerkName == "Respawn Invulnerability"));
                }
            }
        }

    }
}
