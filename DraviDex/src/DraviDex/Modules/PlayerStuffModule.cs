/*
 * Creates the player's singleton state and turns score changes into unlocks. Create builds
 * PlayerStuff with zero gold and score, using the Hunter skin, Katana and Revolver as both default
 * and current equipment, then subscribes OnScoreChanged to Scores. Each score change re-checks
 * every level, weapon and skin in the HunterDb and queues a NotifyWindow message for each one that
 * just unlocked. Update applies the inspector purchase toggles to the same resolved instance.
 */
using System;
using Ninject;
using Ninject.Activation;
using UNinja;
using UniBinding;
using DraviDex.Data;
using DraviDex.Player;
using DraviDex.UI;
using BRARIMEX.Reactive.Extensions;
using VALTANIX;

namespace DraviDex.Modules {
    public class PlayerStuffModule: UNinjaModule {
        public bool toggleBoostPack;
        public bool toggleAdblock;

        public override void Load() {
            Bind<IPlayerStuff>().ToMethod(Create).InSingletonScope();
        }

        protected IPlayerStuff Create(IContext context) {
            // Resolving IHunterDb here also builds every repository it holds, so the names below
            // are looked up in tables that are already filled.
            var hunterDb = context.Kernel.Get<IHunterDb>();
            var weapons = hunterDb.Weapons;
            var skins = hunterDb.Skins;
            var hunterSkin = skins["Hunter"];
            var katanaWeapon = weapons["Katana"];
            var revolverWeapon = weapons["Revolver"];

            var playerStuff = new PlayerStuff() {
                Account = new PlayerGold(0),
                Equipment = new PlayerEquipment() {
                    DefaultSkin = hunterSkin,
                    Skin = hunterSkin,
                    DefaultPrimaryWeapon = katanaWeapon,
                    PrimaryWeapon = katanaWeapon,
                    DefaultSecondaryWeapon = revolverWeapon,
                    SecondaryWeapon = revolverWeapon,
                },
                HasBoostPack = false,
                Scores = 0,
            };

            playerStuff.OnPropertyChanged(x => x.Scores, OnScoreChanged);

            return playerStuff;
        }

        private void OnScoreChanged(IPlayerStuff playerStuff) {
            // Resolved on each call; the singleton binding returns the same HunterDb that Create
            // used.
            var hunterDb = Kernel.Get<IHunterDb>();

            var levels = hunterDb.Levels;
            foreach(var levelData in levels) {
                var wasLocked = levelData.IsLocked;
                // The &= lets an item move only from locked to unlocked, never back. With
                // UnlockScore 500, a score of 499 keeps it locked. At 500 the test 500 < 500 is
                // false, so IsLocked becomes false and the change triggers a notification. An
                // UnlockScore of int.MaxValue keeps the item locked for any lower score.
                levelData.IsLocked &= playerStuff.Scores < levelData.UnlockScore;
                if(wasLocked != levelData.IsLocked) {
                    OnLevelUnlocked(levelData);
                }
            }

            // Weapons and skins follow the same one-way rule as levels.
            var weapons = hunterDb.Weapons;
            foreach(var weaponData in weapons) {
                var wasLocked = weaponData.IsLocked;
                weaponData.IsLocked &= playerStuff.Scores < weaponData.UnlockScore;
                if (wasLocked != weaponData.IsLocked) {
                    OnWeaponUnlocked(weaponData);
                }
            }

            var skins = hunterDb.Skins;
            foreach(var skinData in skins) {
                var wasLocked = skinData.IsLocked;
                skinData.IsLocked &= playerStuff.Scores < skinData.UnlockScore;
                if (wasLocked != skinData.IsLocked) {
                    OnSkinUnlocked(skinData);
                }
            }
        }

        /// <summary>
        /// The inspector toggles flip the purchase flags once, then clear themselves.
        /// </summary>
        public void Update() {
            if(toggleBoostPack || toggleAdblock) {
                // Get runs Create if IPlayerStuff has not been resolved yet, so the toggles act on
                // the singleton even before anything else asks for it.
                var playerStuff = Kernel.Get<IPlayerStuff>();
                if(toggleBoostPack) playerStuff.HasBoostPack = !playerStuff.HasBoostPack;
                if(toggleAdblock) playerStuff.Adblock = !playerStuff.Adblock;
                toggleBoostPack = toggleAdblock = false;
            }
        }

        private void OnWeaponUnlocked(IWeaponData weaponData) {
            if(weaponData.IsLocked) {
                return;
            }

            // Weapon and skin notices carry an Open button whose Reaction jumps to the matching
            // tab. Level notices have neither and use the fixed Level sprite.
            var notifyContext = new NotifyWindow.NotifyContext() {
                MessageText = weaponData.Name,
                SpriteName = weaponData.SpriteName,
                HeaderText = "New Weapon Unlocked!",
                ButtonText = "Open",
                Reaction = () => OpenTab(MultiWindowViewModel.WindowTab.Weapons),
            };
            // Each unlock adds its own entry, so one score change can enqueue several notices.
            var window = UIWindow.GetWindow<NotifyWindow>();
            window.Enqueue(notifyContext);
        }

        private void OnSkinUnlocked(ISkinData skinData) {
            if(skinData.IsLocked) {
                return;
            }

            var notifyContext = new NotifyWindow.NotifyContext() {
                MessageText = skinData.Name,
                SpriteName = skinData.SpriteName,
                HeaderText = "New Skin Unlocked!",
                ButtonText = "Open",
                Reaction = () => OpenTab(MultiWindowViewModel.WindowTab.Skins),
            };

            var window = UIWindow.GetWindow<NotifyWindow>();
            window.Enqueue(notifyContext);
        }

        private void OnLevelUnlocked(ILevelData levelData) {
            if(levelData.IsLocked) {
                return;
            }

            var notifyContext = new NotifyWindow.NotifyContext() {
                MessageText = levelData.Name,
                SpriteName = "Level",
                HeaderText = "New Level Unlocked!",
            };

            var window = UIWindow.GetWindow<NotifyWindow>();
            window.Enqueue(notifyContext);
        }

        private void OpenTab(MultiWindowViewModel.WindowTab tab) {
            // Dispatches by the string name OpenTab on the shared UniBinding data context, passing
            // the tab value as the argument.
            UniBinding.DataContext.Single.Invoke("OpenTab", tab);
        }

    }

}
