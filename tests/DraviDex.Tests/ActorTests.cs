/*
 * Tests for the player and mob characters. Each test boots the game, either to the menu or into a
 * named level, then builds characters in code with Character. It drives them by joystick offsets,
 * engine frames and messages that stand in for animation events and trigger contacts, and asserts
 * on health, weapons, scores, perks and the HUD. Statics such as StaticLifeInteraction.Fork, the
 * kill streak, the perk entries and the score board outlive a single test. For that reason the
 * constructor and Dispose pin the spread, and some tests bank any leftover streak before they
 * count.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using DraviDex.Controls;
using DraviDex.Data;
using DraviDex.Host;
using DraviDex.UI;
using UnityEngine;
using Xunit;
using CharacterInfo = DraviDex.CharacterInfo;
using Object = UnityEngine.Object;

namespace DraviDex.Tests
{
    /// <summary>
    /// Player and NPC jobs: characters are built with the components their prefab held and spawned
    /// as the pool spawns them (first run when made, second run when taken out of the pool).
    /// </summary>
    public class ActorTests : World, IDisposable
    {
        public ActorTests()
        {
            // No random spread, so a hit's damage can be told exactly.
            StaticLifeInteraction.Fork = 0;
        }

        /// <summary>
        /// Teardown for the xUnit instance; it runs after each test.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Fork is static, so the zero set in the constructor would otherwise carry into every
            // later test in the same process; it is put back to 5 before the World teardown runs.
            StaticLifeInteraction.Fork = 5;
            Dispose();
        }

        /// <summary>
        /// Components a player character is built with. Character adds them in this order, all
        /// while the object is still inactive.
        /// </summary>
        private static readonly Type[] PlayerParts =
        {
            typeof(BaseStats), typeof(CharacterStatInteraction), typeof(AttributeHolder), typeof(CharacterWeaponHolder),
            typeof(PlayerActionScript), typeof(AnimationEventManager), typeof(PlayerInput), typeof(PlayerMovement),
            typeof(PlayerAimer), typeof(PlayerAnimation), typeof(CharacterPerkManager), typeof(NewPerkExecutor),
            typeof(KillingInteractions),
        };

        /// <summary>
        /// Components a mob, crate, boss or tower character is built with. There is no input,
        /// movement or perk logic, and NPCActionScript drives attacks instead of
        /// PlayerActionScript.
        /// </summary>
        private static readonly Type[] MobParts =
        {
            typeof(BaseStats), typeof(CharacterStatInteraction), typeof(AttributeHolder), typeof(CharacterWeaponHolder),
            typeof(NPCActionScript), typeof(AnimationEventManager), typeof(NPCAnimation),
        };

        /// <summary>
        /// A character as its prefab held it: a collider, a rigidbody, clips, the given parts and the
        /// parsed stats; woken, then put through the pool's reuse so its second run follows.
        /// </summary>
        private static GameObject Character(string name, ModelType type, CreatureRole role, Vector3 position, Type[] parts,
            float vitality = 100, float damage = 100, float critical = 0, float protection = 0, int score = 10, int perkChance = 0,
            Action<GameObject> outfit = null)
        {
            // Built by hand instead of from a prefab, so every field the parts read on waking must
            // be set before the first SetActive(true).
            var lObject = new GameObject(name);
            // Unity holds back Awake and OnEnable of components added to an inactive object. The
            // parts therefore wake only once the clips, stats and character info below are in
            // place.
            lObject.SetActive(false);
            lObject.transform.position = position;
            // The box is 1 wide and 4 high around the character's position, so it covers the hand
            // point at height 1 that shots leave from.
            lObject.AddComponent<BoxCollider>().size = new Vector3(1, 4, 1);
            lObject.AddComponent<Rigidbody>();
            lObject.AddComponent<AudioSource>();
            // Every clip name the tests check is built as "run ", "attack " or "idle " plus the
            // held weapon's name, or is "death" or "defeat".
            var lAnimation = lObject.AddComponent<Animation>();
            foreach (var lClip in new[] { "run forward", "run backward", "run left", "run right", "idle chainsaw", "death", "attack katana", "attack revolver", "attack shotgun", "attack crossbow", "attack bare", "idle katana", "run katana", "idle revolver", "run revolver", "idle shotgun", "run shotgun", "idle crossbow", "run crossbow", "walk", "idle", "defeat" })
            {
                // Each clip lasts a second.
                var lAnimationClip = new AnimationClip { name = lClip };
                // A flat curve from time 0 to 1 keeps localPosition.x at 0, so playing any clip
                // never moves the character.
                lAnimationClip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0)));
                lAnimation.AddClip(lAnimationClip, lClip);
            }
            // Parts go on in array order; a caller may pass any subset, as the tower in the perk
            // test does with three parts.
            foreach (var lPart in parts)
                lObject.AddComponent(lPart);
            // The hand point sits 0.4 to the side and 1 up and is marked WeaponHolder. An outfit
            // that clears ModelAttributes leaves the character with no hand, and its weapon then
            // hangs under the character itself.
            lObject.GetComponent<AttributeHolder>().ModelAttributes.Add(Attribute(lObject, "Hand", new Vector3(0.4f, 1, 0), ModelAttributeType.WeaponHolder));
            // Score is what a kill of this character adds to the streak (10 by default, hence 20
            // after two kills). PerkChance is the drop chance read by IPerkOperations.PerkName: 0
            // never drops, 100 always does.
            lObject.GetComponent<CharacterStatInteraction>().characterInfo = new CharacterInfo(name, type, score, perkChance, 100, role, "", 2, 2);
            var lStats = lObject.GetComponent<BaseStats>();
            // The parsed stats are written straight into BaseStats' fields by name through Set, so
            // tests control exact numbers. The speed of 5 is the base the haste test scales to
            // 6.5.
            Set(lStats, "mParsedVitality", vitality);
            Set(lStats, "mParsedSpeed", 5f);
            Set(lStats, "mParsedAgility", 100f);
            Set(lStats, "mParsedCritical", critical);
            Set(lStats, "mParsedProtection", protection);
            Set(lStats, "mParsedDamage", damage);
            // The outfit runs while the object is still inactive, so children or cleared
            // attributes it adds are seen by the parts' first wake-up.
            if (outfit != null)
                outfit(lObject);
            // First run: the parts wake, enable and register as a freshly made object would.
            lObject.SetActive(true);
            // DynamicResource is added only after the first run, so that run sees no pooled
            // resource. Setting Reused then marks the object as one the pool hands out again.
            lObject.AddComponent<DynamicResource>().Reused = true;
            // The off/on pair replays what the pool does when it takes a reused object out.
            // OnDisable and then OnEnable run a second time on the same instance.
            lObject.SetActive(false);
            lObject.SetActive(true);
            return lObject;
        }

        /// <summary>
        /// Boots to the menu, then stands in the named level as its load leaves it.
        /// </summary>
        private static void InLevel(string name)
        {
            // The kernel and services come up first; RunUntilMenu reports whether the menu was
            // reached, and a false result fails the test here.
            Startup.Boot();
            Assert.True(Startup.RunUntilMenu());
            // No scene is loaded; the level is chosen by setting the current level info to the
            // entry whose LevelName matches. The name must match an entry in LevelInfoHolder.
            LevelOperations.CurrentLevelInfo = new Property<PersistentLevelInfo>(LevelInfoHolder.Instance.LevelInfos.Find(item => item.LevelName == name));
            // The player fights with the revolver in hand.
            Get<DraviDex.Player.IPlayerStuff>().Equipment.EquipWeapon(Get<IHunterDb>().Weapons["Revolver"]);
            // Shots are fired from the revolver model's particle source, so the model needs that
            // point before any player fires.
            GiveParticleSource("revolver");
        }

        /// <summary>
        /// The weapon model as its prefab held it: an attribute holder naming the point where shots
        /// leave the barrel.
        /// </summary>
        internal static void GiveParticleSource(string weapon)
        {
            // The weapon model comes from the shared resource manager, so whatever is added to it
            // stays for later calls in the run.
            var lModel = StaticResourceManager.ResourceManager.GetWeaponModel(weapon);
            // Any existing AttributeHolder stops the call. Repeat calls, from each InLevel or from
            // tests that ask for the crossbow again, therefore add no second point.
            if (lModel.GetComponent<AttributeHolder>() != null)
                return;
            // The point is 1 up and 0.5 forward of the model's origin.
            lModel.AddComponent<AttributeHolder>().ModelAttributes.Add(Attribute(lModel, "ParticleSource", new Vector3(0, 1, 0.5f), ModelAttributeType.ParticleSource));
        }

        /// <summary>
        /// A point of the model, as its prefab marked it: a child at that place with its attribute.
        /// </summary>
        internal static ModelAttribute Attribute(GameObject model, string name, Vector3 position, ModelAttributeType type)
        {
            var lPoint = new GameObject(name);
            // Parenting first and then setting localPosition makes the given position relative to
            // the model, not to the world.
            lPoint.transform.parent = model.transform;
            lPoint.transform.localPosition = position;
            // The caller adds the returned attribute to the owning AttributeHolder; creating it
            // here does not register it anywhere.
            var lAttribute = lPoint.AddComponent<ModelAttribute>();
            lAttribute.modelAttributeTypes.Add(type);
            return lAttribute;
        }

        /// <summary>
        /// The level scene's parts for pickups and the HUD: the pooled-destroy host, the score
        /// board, the HUD root with its floating-text prefab, and the perk icon grid.
        /// </summary>
        private static HUDPerksViewModel LevelHud()
        {
            var lLevel = new GameObject("Level");
            // Inactive while composed, so HUDPerksViewModel and HUDTextSetup wake only after their
            // repository, prefab, grid and text fields are filled.
            lLevel.SetActive(false);
            lLevel.AddComponent<DynamicObject>();
            // Scoreboard on the level is where banked streak score lands; the streak tests call
            // this helper for that reason.
            lLevel.AddComponent<Scoreboard>();
            lLevel.AddComponent<HUDRoot>();
            var lText = new GameObject("Player Text");
            lText.AddComponent<HUDText>();
            // The floating-text prefab that HUDTextSetup is given; the pickup test looks in every
            // HUDText's history for "+2 skulls".
            lLevel.AddComponent<HUDTextSetup>().playerText = lText;
            var lIcon = new GameObject("Perk Icon");
            lIcon.AddComponent<UIPerk>();
            var lPerks = new GameObject("Perks");
            lPerks.transform.parent = lLevel.transform;
            // The view model gets the perk repository from the kernel, a UIPerk prefab for its
            // icons, a grid to hold them and a HUDText for perk messages.
            var lHudPerks = lPerks.AddComponent<HUDPerksViewModel>();
            lHudPerks.PerkRepository = Get<IPerkRepository>();
            lHudPerks.prefab = lIcon;
            // The grid object is left unparented; tests count its UIPerk children to see which
            // perk icons are alive.
            lHudPerks.perkGrid = new GameObject("Grid").AddComponent<UIGrid>();
            lHudPerks.perkText = lPerks.AddComponent<HUDText>();
            lLevel.SetActive(true);
            // Activation here wakes every part at once; the returned view model lets tests read
            // perkText.history and perkGrid.
            return lHudPerks;
        }

        /// <summary>
        /// The pickup prefab as it was held: tagged "Perk", a trigger, and its perk.
        /// </summary>
        private static GameObject PerkPrefab(string key, PerkInfo info)
        {
            // The cast assumes the booted resource manager is a NewResourceManager; its Nodes are
            // searched for the one loading Perks resources.
            var lManager = (NewResourceManager)StaticResourceManager.ResourceManager;
            var lPrefab = (GameObject)lManager.Nodes.Find(item => item.resourceType == ResourceType.Perks).resourceLoaderBase.GetResource(key);
            // The prefab is shared across calls. Only its first call tags it and adds the trigger
            // and PerkHolder; a later call with another info keeps the first info.
            if (lPrefab.GetComponent<PerkHolder>() == null)
            {
                lPrefab.tag = "Perk";
                // A trigger collider is what the pickups hand to the player's OnTriggerEnter.
                lPrefab.AddComponent<BoxCollider>().isTrigger = true;
                lPrefab.AddComponent<PerkHolder>().perkInfo = info;
            }
            return lPrefab;
        }

        /// <summary>
        /// The animation event a clip sends at its hit frame.
        /// </summary>
        private static void HitFrame(GameObject character)
        {
            // Sends Execute("Damage_hit") to every component on the character. With
            // RequireReceiver, Unity logs an error if no component has an Execute method.
            character.SendMessage("Execute", "Damage_hit", SendMessageOptions.RequireReceiver);
        }

        [Fact]
        public void TheSticksMoveAndTurnThePlayerAndDriveItsAnimation()
        {
            // Only the menu is booted; movement and animation need no level.
            BootToMenu();
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts);
            // The joystick module on the kernel holds both sticks; tests set their offsets
            // directly in place of touch input.
            var lKernel = Startup.Kernel.GetComponent<DraviDex.Modules.JoystickModule>();

            // Half the left stick straight up pushes the player along +z.
            lKernel.Left.offset = new Vector2(0, 0.5f);
            Engine.Run(10);

            // Ten frames at half stick carry the player past z = 1, while x stays 0 to three
            // decimals.
            Assert.True(lPlayer.transform.position.z > 1f);
            Assert.Equal(0f, lPlayer.transform.position.x, 3);
            Assert.False(lPlayer.GetComponent<PlayerInput>().Attacking);
            Assert.Equal(1f, lPlayer.GetComponent<PlayerAnimation>().movementDirections.Forward);
            var lWeapon = lPlayer.GetComponent<CharacterWeaponHolder>().WeaponName;
            // The running clip is chosen by weapon name: with the revolver equipped in the menu
            // state, it would be "run revolver".
            Assert.True(lPlayer.GetComponent<Animation>().IsPlaying("run " + lWeapon));

            // The right stick aims and attacks: the player turns toward it.
            lKernel.Left.offset = Vector2.zero;
            // A full right stick along +x aims the player that way and sets Attacking.
            lKernel.Right.offset = new Vector2(1, 0);
            Engine.Run(60);
            Assert.True(lPlayer.GetComponent<PlayerInput>().Attacking);
            // After 60 frames the facing has swung at least to forward.x 0.9 toward +x.
            Assert.True(lPlayer.transform.forward.x > 0.9f);
            Assert.True(lPlayer.GetComponent<Animation>().IsPlaying("attack " + lWeapon));
        }

        [Fact]
        public void ThePlayerShootsAMobDeadAndTheMobHitsBack()
        {
            // Every damage portion dealt while subscribed goes into lFeed, so the count below
            // covers this test's hits only.
            InLevel("Pumpkin Field");
            var lFeed = new List<DamageDealPortion>();
            using (StaticLifeInteraction.GlobalDamageFeed.Subscribe(lFeed.Add))
            {
                // Critical -1 on both sides keeps any hit from being critical, so damage values
                // are exact.
                var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts, critical: -1);
                // A mob of 30 vitality dies on the second 20-point revolver shot. Its starting
                // place at x 0.5, z 6 is off the straight-ahead line.
                var lMob = Character("Zombie", ModelType.Mob, CreatureRole.Mob, new Vector3(0.5f, 0, 6), MobParts, vitality: 30, critical: -1);
                var lKernel = Startup.Kernel.GetComponent<DraviDex.Modules.JoystickModule>();
                // The player carries the equipped revolver; the mob has no weapon info of its own
                // and fights bare.
                Assert.Equal("revolver", lPlayer.GetComponent<CharacterWeaponHolder>().WeaponName);
                Assert.Equal("bare", lMob.GetComponent<CharacterWeaponHolder>().WeaponName);

                // The mob's claw at its hit frame: 15 of the player's 100.
                lMob.transform.forward = Vector3.back;
                // One unit in front of the player and facing back at it, so the claw reaches.
                lMob.transform.position = new Vector3(0, 0, 1);
                // SetAttack starts the attack; two frames later the "attack bare" clip plays, and
                // HitFrame stands in for its hit frame.
                lMob.GetComponent<NPCActionScript>().SetAttack();
                Engine.Run(2);
                Assert.True(lMob.GetComponent<Animation>().IsPlaying("attack bare"));
                HitFrame(lMob);
                Assert.Equal(85f, lPlayer.GetComponent<BaseStats>().Health);
                // Moved back out of reach before the player fires, so the mob cannot claw again.
                lMob.transform.position = new Vector3(0.5f, 0, 6);

                // The right stick fires: the aimer turns the player onto the mob, the shot's frame
                // puts 20 into it.
                lKernel.Right.offset = new Vector2(0, 1);
                // The stick points straight ahead, yet the mob is at x 0.5, z 6. Turning onto it
                // gives forward.x of about 0.5 / 6.02 ≈ 0.083, above the 0.05 asserted.
                Engine.Run(2);
                Assert.True(lPlayer.transform.forward.x > 0.05f);
                HitFrame(lPlayer);
                // 30 less the 20 of one revolver shot.
                Assert.Equal(10f, lMob.GetComponent<BaseStats>().Health);

                // The streak is static, so only the rise by one from this kill is checked.
                var lStreak = KillingInteractions.KillStreak;
                var lDeaths = new List<DeathCause>();
                lMob.GetComponent<CharacterStatInteraction>().OnDeath += (s, c) => lDeaths.Add(c);
                // The second shot takes the last 10 and kills; OnDeath reports KilledByCreature
                // once.
                HitFrame(lPlayer);
                Assert.True(lMob.GetComponent<BaseStats>().IsDead);
                Assert.Equal(new[] { DeathCause.KilledByCreature }, lDeaths);
                // A dead mob is no longer found in the creature registry.
                Assert.Null(CreatureRegistry.FindByStats(lMob.GetComponent<CharacterStatInteraction>()));
                Assert.Equal(lStreak + 1, KillingInteractions.KillStreak);

                // Three portions in order: the mob's claw, then two shots. The last is the killing
                // shot, of 20, from the player's stats.
                Assert.Equal(3, lFeed.Count);
                Assert.Same(lPlayer.GetComponent<CharacterStatInteraction>(), lFeed[2].SourceStats);
                Assert.Equal(20f, lFeed[2].DamageDealt);
            }
        }

        [Fact]
        public void AutoAimTurnsThePlayerOntoAMobItMayHitOnlyWhileTheSettingIsOn()
        {
            InLevel("Pumpkin Field");
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts);
            // The mob at x 0.6, z 8 sits about 4.3 degrees right of straight ahead (forward.x ≈
            // 0.075), so only an aimed turn passes 0.05.
            Character("Zombie", ModelType.Mob, CreatureRole.Mob, new Vector3(0.6f, 0, 8), MobParts);
            var lKernel = Startup.Kernel.GetComponent<DraviDex.Modules.JoystickModule>();
            var lSettings = Get<IGameSettings>();

            // Auto aim off: firing straight ahead for 40 frames never turns the player onto the
            // mob.
            lSettings.AutoAim = false;
            lKernel.Right.offset = new Vector2(0, 1);
            Assert.False(Engine.RunUntil(() => lPlayer.transform.forward.x > 0.05f, 40));

            // Switched on in play: the next shot after the fire delay snaps onto the mob.
            lSettings.AutoAim = true;
            // The setting is read while firing, not only at start, so the same stick now turns the
            // player within 40 frames.
            Assert.True(Engine.RunUntil(() => lPlayer.transform.forward.x > 0.05f, 40));
        }

        [Fact]
        public void TheHeldWeaponFollowsTheEquippedPrimaryWeapon()
        {
            InLevel("Pumpkin Field");
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts);
            var lHolder = lPlayer.GetComponent<CharacterWeaponHolder>();
            // The hand transform is taken before the change, to prove the new weapon lands under
            // the same hand.
            var lHand = lHolder.WeaponHolderTransform;
            Assert.Equal("revolver", lHolder.WeaponName);

            // Equipping through the player's equipment, not on the holder, is what the holder must
            // follow.
            Get<DraviDex.Player.IPlayerStuff>().Equipment.EquipWeapon(Get<IHunterDb>().Weapons["Katana"]);
            Engine.Run(5);

            Assert.Equal("katana", lHolder.WeaponName);
            Assert.IsType<MeleeWeaponComponent>(lHolder.UsableWeapon);
            Assert.Same(lHolder, lHolder.UsableWeapon.Root);
            // The hand holds exactly one child: the revolver was replaced, not kept next to the
            // katana.
            Assert.Equal(1, lHand.GetChildCount());
            Assert.Equal(lHand, lHolder.WeaponGameObject.transform.parent);

            // A model with no hand holds the weapon itself, and each change replaces it.
            var lBare = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts,
                outfit: x => x.GetComponent<AttributeHolder>().ModelAttributes.Clear()).GetComponent<CharacterWeaponHolder>();
            // A character built after the change picks up the katana already equipped.
            Assert.Equal("katana", lBare.WeaponName);
            Get<DraviDex.Player.IPlayerStuff>().Equipment.EquipWeapon(Get<IHunterDb>().Weapons["Revolver"]);
            Engine.Run(5);
            Assert.Equal("revolver", lBare.WeaponName);
            Assert.Same(lBare, lBare.UsableWeapon.Root);
            // Only one weapon component is found under the character after the change, so the
            // katana was removed.
            Assert.Same(lBare.UsableWeapon, Assert.Single(lBare.GetComponentsInChildren<AbstractWeaponComponent>()));
        }

        [Fact]
        public void StatsTakeTheUpgradesAndTheSkinAndAnUpgradeInPlayReplacesItsBonus()
        {
            InLevel("Pumpkin Field");
            var lDb = Get<IHunterDb>();
            // The upgrade level and the skin are set before the player is built; the stats read
            // them on waking.
            lDb.PlayerStats["Vitality"].Level = 1;
            Get<DraviDex.Player.IPlayerStuff>().Equipment.Skin = lDb.Skins["Vampire"];
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts);
            var lStats = lPlayer.GetComponent<BaseStats>();

            // 100 parsed, +20 for the first upgrade, +20 and +10% damage for the vampire skin.
            Assert.Equal(140f, lStats.Vitality);
            Assert.Equal(140f, lStats.Health);
            Assert.Equal(110f, lStats.Damage);

            // Raised in play: level 2 gives 40 in place of level 1's 20, so 100 + 40 + 20 = 160,
            // not 140 + 40 = 180. The HUD's max health follows.
            lDb.PlayerStats["Vitality"].Level = 2;
            Assert.Equal(160f, lStats.Vitality);
            Assert.Equal(160, Get<HudData>().PlayerMaxHealth);
        }

        [Fact]
        public void PerksAndSkullsDropOnAKillAndArePickedUpIntoStatsHudAndText()
        {
            InLevel("Pumpkin Field");
            var lHudPerks = LevelHud();
            // A skull info built here. The prefab keeps whichever info its first PerkPrefab call
            // gave it.
            var lSkull = PerkPrefab("skull", new PerkInfo("Skull", PerkEffectType.Skull, 0, 1, 0));
            var lHaste = PerkPrefab("haste", PerkInfoHolder.Instance.perkInfos.Find(item => item.PerkName == "Haste"));
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts,
                outfit: o => new GameObject("Text") { transform = { parent = o.transform } }.AddComponent<UICreatureText>());
            // One hit point and a drop chance of 100: a single shot kills it and a drop always
            // follows.
            var lMob = Character("Zombie", ModelType.Mob, CreatureRole.Mob, new Vector3(0, 0, 1), MobParts, vitality: 1, perkChance: 100);

            // The kill drops a skull worth 2 and a perk where the mob stood.
            HitFrame(lPlayer);
            var lDrops = Object.FindObjectsOfType<PerkHolder>();
            Assert.Contains(lDrops, item => item.perkInfo.PerkEffectType == PerkEffectType.Skull && item.perkInfo.PerkEffectValue == 2 && item.transform.position == lMob.transform.position);
            // Two pooled resources other than the mob stand where it died: the skull and the perk.
            Assert.Equal(2, Array.FindAll(Object.FindObjectsOfType<DynamicResource>(), item => item.gameObject != lMob && item.transform.position == lMob.transform.position).Length);

            // Walking into the skull: two skulls on the HUD and over the player, and the pickup goes.
            var lDroppedSkull = Array.Find(lDrops, item => item.perkInfo.PerkEffectType == PerkEffectType.Skull);
            // Stands in for the physics trigger: the player's OnTriggerEnter gets the dropped
            // skull's collider.
            lPlayer.SendMessage("OnTriggerEnter", lDroppedSkull.collider, SendMessageOptions.RequireReceiver);
            Engine.Run(1);
            Assert.Equal(2, Get<HudData>().Skull);
            // The pickup is switched off, not destroyed, and the HUD's skull count reads 2.
            Assert.False(lDroppedSkull.gameObject.activeSelf);
            Assert.Contains(Object.FindObjectsOfType<HUDText>(), item => item.history.Exists(e => e.text == "+2 skulls"));

            // Haste: 30% faster for 10 seconds, with its icon counting down and its text.
            var lPickup = (GameObject)Object.Instantiate(lHaste, new Vector3(0, 0, 0.5f), Quaternion.identity);
            lPlayer.SendMessage("OnTriggerEnter", lPickup.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
            // 5 × 1.3 = 6.5.
            Assert.Equal(6.5f, lPlayer.GetComponent<BaseStats>().Speed, 3);
            Assert.Contains(lHudPerks.perkText.history, item => item.text == "Haste +10 sec");
            var lIcon = lHudPerks.perkGrid.GetComponentInChildren<UIPerk>();
            Assert.NotNull(lIcon);
            // By the file's count of 30 frames a second, one second in the icon's time is still
            // above 0 and at most 10.
            Engine.Run(30);
            Assert.True(lIcon.TimeLeft > 0 && lIcon.TimeLeft <= 10);

            // Twelve more seconds run past the ten of haste. Speed returns to 5, the static
            // entries empty and the icon leaves the grid.
            Engine.Run(30 * 12);
            Assert.Equal(5f, lPlayer.GetComponent<BaseStats>().Speed, 3);
            Assert.Empty(CharacterPerkManager.PerkEntries);
            Assert.Empty(lHudPerks.perkGrid.GetComponentsInChildren<UIPerk>());

            // A tower wearing the text: no text prefab is set for its kind, so it shows no numbers.
            Character("Tower", ModelType.Tower, CreatureRole.Tower, new Vector3(5, 0, 5), new[] { typeof(BaseStats), typeof(CharacterStatInteraction), typeof(AttributeHolder) },
                outfit: o => new GameObject("Text") { transform = { parent = o.transform } }.AddComponent<UICreatureText>());
            Assert.DoesNotContain("NullReferenceException", Log);
        }

        /// <summary>
        /// A player facing a fresh mob (one hit point, worth 10) two steps ahead.
        /// </summary>
        private static GameObject MobAhead(CreatureRole role = CreatureRole.Mob)
        {
            // Placed two units ahead on z, straight down the player's line of fire, with the
            // default score of 10.
            return Character("Zombie", ModelType.Mob, role, new Vector3(0, 0, 2), MobParts, vitality: 1);
        }

        [Fact]
        public void KillsInAStreakMultiplyTheirScoreOntoTheBoardWhenTheStreakRunsOut()
        {
            InLevel("Pumpkin Field");
            LevelHud();
            // One frame lets the level parts settle before the streak is banked.
            Engine.Run(1);
            // Banks any streak left by earlier tests, since the streak state is static and would
            // otherwise leak into these counts.
            KillingInteractions.ClaimStreakScore();
            var lBoard = Scoreboard.Score;
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts);

            MobAhead();
            HitFrame(lPlayer);
            MobAhead();
            HitFrame(lPlayer);
            // Two kills: streak 2, score 2 × 10 = 20, multiplier 2. Nothing reaches the board
            // until the streak ends.
            Assert.Equal(2, KillingInteractions.KillStreak);
            Assert.Equal(20, KillingInteractions.Score);
            Assert.Equal(2, KillingInteractions.ScoreMultiply);
            Assert.Equal(lBoard, Scoreboard.Score);

            // Four seconds without a kill bank 20 x 2.
            Engine.Run(30 * 4 + 2);
            Assert.Equal(0, KillingInteractions.KillStreak);
            // The banked amount is score times multiplier: 20 × 2 = 40. The HUD shows the board's
            // total.
            Assert.Equal(lBoard + 40, Scoreboard.Score);
            Assert.Equal(Scoreboard.Score, Get<HudData>().Score);
        }

        [Fact]
        public void OnlyMobAndCrateKillsFeedTheStreakAndTheMultiplierStopsAtFive()
        {
            InLevel("Pumpkin Field");
            LevelHud();
            Engine.Run(1);
            KillingInteractions.ClaimStreakScore();
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts);

            // A crate killed first does count: after it and five mobs the streak is 6.
            MobAhead(CreatureRole.Crate);
            HitFrame(lPlayer);
            for (var i = 0; i < 5; i++)
            {
                MobAhead();
                HitFrame(lPlayer);
            }
            Assert.Equal(6, KillingInteractions.KillStreak);
            // Six kills, but the multiplier stays at 5.
            Assert.Equal(5, KillingInteractions.ScoreMultiply);

            var lBoss = MobAhead(CreatureRole.Boss);
            HitFrame(lPlayer);
            Assert.True(lBoss.GetComponent<BaseStats>().IsDead);
            // The boss dies yet the streak stays at 6, so boss kills do not feed it.
            Assert.Equal(6, KillingInteractions.KillStreak);
        }

        [Theory]
        [InlineData(CreatureRole.Mob, CreatureRole.Player, true)]
        [InlineData(CreatureRole.Mob, CreatureRole.Mob, false)]
        [InlineData((CreatureRole)7, CreatureRole.Player, false)]
        public void TheDamageMasksSayWhoMayAttackWhom(CreatureRole source, CreatureRole target, bool allowed)
        {
            // Roles are passed as ints. A mob may hit the player but not another mob, and a role
            // cast from 7 may hit no one.
            Assert.Equal(allowed, StaticLifeInteraction.CanAttack((int)source, (int)target));
        }

        [Fact]
        public void ATowerInTheLineOfFireTakesNothingAndShieldsTheMobBehindIt()
        {
            InLevel("Pumpkin Field");
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts);
            // The tower stands between the player at z 0 and the mob at z 4.
            var lTower = Character("Tower", ModelType.Tower, CreatureRole.Tower, new Vector3(0, 0, 2), MobParts);
            var lMob = Character("Zombie", ModelType.Mob, CreatureRole.Mob, new Vector3(0, 0, 4), MobParts);

            HitFrame(lPlayer);
            // The tower takes nothing from the shot, and it stops the shot before the mob behind
            // it.
            Assert.Equal(100f, lTower.GetComponent<BaseStats>().Health);
            Assert.Equal(100f, lMob.GetComponent<BaseStats>().Health);
        }

        [Fact]
        public void ACriticalHitDealsHalfAgainAndProtectionTakesItsShare()
        {
            InLevel("Pumpkin Field");
            var lFeed = new List<DamageDealPortion>();
            using (StaticLifeInteraction.GlobalDamageFeed.Subscribe(lFeed.Add))
            {
                // Critical 100 makes every hit critical; the mob's protection of 20 cuts each hit.
                var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts, critical: 100);
                var lMob = Character("Zombie", ModelType.Mob, CreatureRole.Mob, new Vector3(0, 0, 2), MobParts, protection: 20);
                var lHits = new List<bool>();
                lMob.GetComponent<CharacterStatInteraction>().OnDamageReceived += (s, d, w, critical) => lHits.Add(critical);

                // Revolver 20 x 1.5 x (1 - 0.2).
                HitFrame(lPlayer);
                // 20 × 1.5 = 30, less 20% is 24, and 100 − 24 = 76.
                Assert.Equal(76f, lMob.GetComponent<BaseStats>().Health, 3);
                Assert.True(lFeed[0].IsCritical);
                // OnDamageReceived's fourth argument carries the critical flag, matching the
                // feed's IsCritical.
                Assert.Equal(new[] { true }, lHits);
            }
        }

        private static void Take(GameObject player, string perk)
        {
            // The prefab key is the perk name in lower case, and its info is looked up by name; a
            // fresh copy is what the player touches.
            var lPickup = (GameObject)Object.Instantiate(PerkPrefab(perk.ToLower(), PerkInfoHolder.Instance.perkInfos.Find(item => item.PerkName == perk)));
            player.SendMessage("OnTriggerEnter", lPickup.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
        }

        [Fact]
        public void APerkTakenTwiceAppliesOnceRunsLongerAndIsTakenBackAtItsEnd()
        {
            InLevel("Pumpkin Field");
            LevelHud();
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts);
            var lStats = lPlayer.GetComponent<BaseStats>();

            Take(lPlayer, "Power");
            Take(lPlayer, "Power");
            // Two Powers give damage 150, not 200, and one entry: the second take does not apply
            // the bonus again.
            Assert.Equal(150f, lStats.Damage, 3);
            Assert.Single(CharacterPerkManager.PerkEntries);

            Engine.Run(30 * 15);
            // At 15 seconds the bonus is still there, so the second take lengthened the run; by 22
            // seconds damage is back to 100.
            Assert.Equal(150f, lStats.Damage, 3);
            Engine.Run(30 * 7);
            Assert.Equal(100f, lStats.Damage, 3);
        }

        [Fact]
        public void InvulnerabilityBlocksHitsUntilItsStackedSecondsAndOneTickRunOut()
        {
            InLevel("Pumpkin Field");
            var lHudPerks = LevelHud();
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts);
            var lMob = Character("Zombie", ModelType.Mob, CreatureRole.Mob, new Vector3(0, 0, 1), MobParts);
            lMob.transform.forward = Vector3.back;
            var lHits = 0;
            lPlayer.GetComponent<CharacterStatInteraction>().OnDamageReceived += (s, d, w, c) => lHits++;

            // Picked up while the respawn one (3 s) runs: the time stacks, and its icon counts it down.
            lPlayer.GetComponent<CharacterPerkManager>().Add(PerkInfoHolder.Instance.perkInfos.Find(item => item.PerkName == "Respawn Invulnerability"));
            Take(lPlayer, "Invulnerability");
            Engine.Run(30);
            var lIcons = lHudPerks.perkGrid.GetComponentsInChildren<UIPerk>();
            // After one second both perks show an icon, each with 1 to 8 seconds left.
            Assert.Equal(2, lIcons.Length);
            Assert.All(lIcons, item => Assert.InRange(item.TimeLeft, 1f, 8f));
            // 30 + 225 frames = 8.5 seconds in: the claw still lands on nothing, and
            // OnDamageReceived is not raised.
            Engine.Run((int)(30 * 7.5f));
            HitFrame(lMob);
            Assert.Equal(100f, lPlayer.GetComponent<BaseStats>().Health);
            Assert.Equal(0, lHits);

            // One more second, 9.5 in all: invulnerability is over, the claw takes 15, and no
            // icons remain.
            Engine.Run(30);
            HitFrame(lMob);
            Assert.Equal(85f, lPlayer.GetComponent<BaseStats>().Health);
            Assert.Equal(1, lHits);
            Assert.Empty(lHudPerks.perkGrid.GetComponentsInChildren<UIPerk>());
        }

        [Fact]
        public void DropsComeOnlyAtTheMobsChanceAndOnlyFromTheLevelsPerksByWeight()
        {
            // This level's perk table is the one the weights in the comment below belong to.
            InLevel("Secret Level");
            var lOperations = Get<IPerkOperations>();
            // Default perk chance 0: PerkName must give null on every call.
            var lShy = Character("Zombie", ModelType.Mob, CreatureRole.Mob, Vector3.zero, MobParts).GetComponent<CharacterStatInteraction>();
            var lGenerous = Character("Zombie", ModelType.Mob, CreatureRole.Mob, Vector3.zero, MobParts, perkChance: 100).GetComponent<CharacterStatInteraction>();

            var lCounts = new Dictionary<string, int>();
            // 600 draws for each mob; the drop chance is rolled on every call.
            for (var i = 0; i < 600; i++)
            {
                Assert.Null(lOperations.PerkName(lShy));
                var lName = lOperations.PerkName(lGenerous);
                lCounts[lName] = lCounts.TryGetValue(lName, out var lCount) ? lCount + 1 : 1;
            }

            // Health, Power and Invulnerability weigh 30, 10 and 5 here; the respawn one weighs 0.
            Assert.Equal(new[] { "Health", "Invulnerability", "Power" }, new SortedSet<string>(lCounts.Keys));
            // Weights 30, 10 and 5 of 45: about 400 Health, 133 Power and 67 Invulnerability are
            // expected, and the ranges allow for random spread.
            Assert.InRange(lCounts["Health"], 340, 460);
            Assert.InRange(lCounts["Power"], 90, 180);
        }

        [Fact]
        public void ACrossbowBoltDealsItsDamageWhereItsParticlesStrike()
        {
            InLevel("Pumpkin Field");
            GiveParticleSource("crossbow");
            var lManager = (NewResourceManager)StaticResourceManager.ResourceManager;
            // The bolt prefab is shared, so ParticleDamagingElement is added only if an earlier
            // test has not added it already.
            var lBolt = (GameObject)lManager.GetWeaponDamagingElement("Crossbow");
            if (lBolt.GetComponent<ParticleDamagingElement>() == null)
                lBolt.AddComponent<ParticleDamagingElement>();
            Get<DraviDex.Player.IPlayerStuff>().Equipment.EquipWeapon(Get<IHunterDb>().Weapons["Crossbow"]);
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts, critical: -1);
            var lMob = Character("Zombie", ModelType.Mob, CreatureRole.Mob, new Vector3(0, 0, 6), MobParts);
            // Two frames let the holder swap the revolver for the newly equipped crossbow.
            Engine.Run(2);
            Assert.Equal("crossbow", lPlayer.GetComponent<CharacterWeaponHolder>().WeaponName);

            HitFrame(lPlayer);
            // The fired bolt is the element whose StatInteraction is set; the prefab itself has
            // none.
            var lShot = Array.Find(Object.FindObjectsOfType<ParticleDamagingElement>(), item => item.StatInteraction != null);
            Assert.Same(lPlayer.GetComponent<CharacterStatInteraction>(), lShot.StatInteraction);

            // The engine tells the bolt which object its particles struck.
            lShot.SendMessage("OnParticleCollision", lMob, SendMessageOptions.RequireReceiver);
            // 100 less the bolt's 30.
            Assert.Equal(70f, lMob.GetComponent<BaseStats>().Health, 3);
        }

        [Fact]
        public void AConstantParticleWeaponKeepsOneEmitterAtItsParticleSource()
        {
            InLevel("Pumpkin Field");
            GiveParticleSource("crossbow");
            var lManager = (NewResourceManager)StaticResourceManager.ResourceManager;
            var lStream = lManager.GetWeaponDamagingElement("Crossbow");
            lStream.AddComponent<ParticleEmitter>();
            lStream.AddComponent<ParticleDamagingElement>();
            // The crossbow's weapon info is switched to ConstantParticle through Set, before the
            // weapon is equipped.
            Set(lManager.WeaponInfos.Find(item => item.CharacterName == "DraviDex" && item.WeaponName == "Crossbow"), "mWeaponType", WeaponType.ConstantParticle);
            Get<DraviDex.Player.IPlayerStuff>().Equipment.EquipWeapon(Get<IHunterDb>().Weapons["Crossbow"]);
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts);
            Engine.Run(2);

            // The one emitter in the level hangs under the player's crossbow.
            var lEmitter = Array.FindAll(Object.FindObjectsOfType<ParticleDamagingElement>(), item => item.transform.root != lStream.transform);
            Assert.Single(lEmitter);
            // The single emitter hangs in the player's hierarchy and carries the player's stats.
            Assert.Same(lPlayer.transform, lEmitter[0].transform.root);
            Assert.Same(lPlayer.GetComponent<CharacterStatInteraction>(), lEmitter[0].StatInteraction);
        }

        [Fact]
        public void HealthTowerRepairAndVampirismHealByTheirShares()
        {
            InLevel("Pumpkin Field");
            LevelHud();
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts, critical: -1);
            var lTower = Character("Tower", ModelType.Tower, CreatureRole.Tower, new Vector3(5, 0, 0), MobParts);
            var lMob = Character("Zombie", ModelType.Mob, CreatureRole.Mob, new Vector3(0, 0, 1), MobParts, critical: -1);
            var lHealth = lPlayer.GetComponent<BaseStats>();

            // Clawed for 15 twice, then 30% of 100 back, capped at full health.
            lMob.transform.forward = Vector3.back;
            // Two claws of 15 bring the player to 70, and the Health perk returns it to 100.
            HitFrame(lMob);
            HitFrame(lMob);
            Take(lPlayer, "Health");
            Assert.Equal(100f, lHealth.Health);

            // The mob is moved beside the tower at x 5 and faces it, so two claws land on the
            // tower; Tower Repair then brings it to 95.
            lMob.transform.position = new Vector3(4, 0, 0);
            lMob.transform.forward = Vector3.right;
            HitFrame(lMob);
            HitFrame(lMob);
            Take(lPlayer, "Tower Repair");
            Assert.Equal(95f, lTower.GetComponent<BaseStats>().Health);

            // Vampirism: a fifth of the 20 a shot deals comes back.
            lMob.transform.position = new Vector3(0, 0, 1);
            lMob.transform.forward = Vector3.back;
            // One claw leaves 85. After Vampirism the mob stands at z 3, where the player's shot
            // deals 20 and a fifth of it, 4, comes back: 85 + 4 = 89.
            HitFrame(lMob);
            Take(lPlayer, "Vampirism");
            lMob.transform.position = new Vector3(0, 0, 3);
            HitFrame(lPlayer);
            Assert.Equal(89f, lHealth.Health);
        }

        [Fact]
        public void APlayerClawedToNothingIsDefeatedAndStaysRegistered()
        {
            InLevel("Pumpkin Field");
            // Vitality 20 means two claws of 15 take the player below zero.
            var lPlayer = Character("DraviDex", ModelType.Player, CreatureRole.Player, Vector3.zero, PlayerParts, vitality: 20);
            var lMob = Character("Zombie", ModelType.Mob, CreatureRole.Mob, new Vector3(0, 0, 1), MobParts, critical: -1);
            lMob.transform.forward = Vector3.back;
            var lStats = lPlayer.GetComponent<CharacterStatInteraction>();
            var lDeaths = 0;
            lStats.OnDeath += (s, c) => lDeaths++;
            CharacterStatInteraction lDefeated = null;
            // OnPlayerDefeat is static. It is unsubscribed in the finally block, so the handler
            // never outlives this test even if a hit throws.
            PlayerDeath lOnDefeat = item => lDefeated = item;
            GameEvents.OnPlayerDefeat += lOnDefeat;
            try
            {
                HitFrame(lMob);
                HitFrame(lMob);
            }
            finally
            {
                GameEvents.OnPlayerDefeat -= lOnDefeat;
            }

            Assert.True(lPlayer.GetComponent<BaseStats>().IsDead);
            Assert.Same(lStats, lDefeated);
            // The player is dead, yet OnDeath was not raised. OnPlayerDefeat got the player's
            // stats instead, the player stays registered and the "defeat" clip plays.
            Assert.Equal(0, lDeaths);
            Assert.NotNull(CreatureRegistry.FindByStats(lStats));
            Assert.True(lPlayer.GetComponent<Animation>().IsPlaying("defeat"));
        }
    }
}
