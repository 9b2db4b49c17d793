/*
 * Tests that character prefabs built in code spawn, act and return to their pools as the game
 * expects. Each test enters a level, fills the blank prefabs from the character models bundle
 * through Character, Mob or Player, spawns them through StaticResourceManager.ResourceManager, and
 * steps the engine with Engine.Run and Engine.RunUntil. The helpers change the bundle prefabs in
 * place, so what they add travels with every later spawn of that model in the test. Hazard builds
 * inactive objects so their ids are set before the components wake, and Pooled reads a loader's
 * private pool by reflection to count the instances waiting there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DraviDex.Data;
using DraviDex.Spawners;
using UnityEngine;
using Xunit;
using CharacterInfo = DraviDex.CharacterInfo;

namespace DraviDex.Tests
{
    /// <summary>
    /// Player and NPC jobs (spawn, AI, hazards, pools, sounds, effects). Character prefabs are
    /// engine content: the character models bundle holds blank prefabs, which a test fills with the
    /// components the prefab held before the game spawns it through its pool.
    /// </summary>
    public class ActorsTests : LevelWorld
    {
        /// <summary>
        /// Boots to the menu and makes the named level current, as its load did.
        /// </summary>
        private void EnterLevel(string level)
        {
            // Order matters: the menu boot comes first, then the current level is taken from the
            // level table; First throws if no level carries that name.
            BootToMenu();
            LevelOperations.CurrentLevelInfo = new Property<PersistentLevelInfo>(LevelInfoHolder.Instance.LevelInfos.First(l => l.LevelName == level));
            // Gives the scene a DynamicObject component, as the level's load did; the pool test
            // later calls DynamicObject.Destroy.
            new GameObject("DynamicObject").AddComponent<DynamicObject>();
        }

        /// <summary>
        /// Adds the component to the given prefab and returns it, so callers can set its fields in
        /// one expression.
        /// </summary>
        private static T Add<T>(GameObject prefab) where T : Component
        {
            return prefab.AddComponent<T>();
        }

        /// <summary>
        /// The parts every character prefab held: info, stats, a head, a collider, a rigidbody,
        /// an Animation with its clips, the weapon holder and the animation events.
        /// </summary>
        private static GameObject Character(string model, ModelType type, CreatureRole role, float vitality, params string[] clips)
        {
            // Works on the prefab held by the resource manager, not on a copy, so each later
            // SpawnCharacter of this model carries what is added here; calling this twice for one
            // model in a test would add each component twice.
            var lPrefab = StaticResourceManager.ResourceManager.GetCharacterModel(model);
            Assert.NotNull(lPrefab);
            Add<CharacterStatInteraction>(lPrefab).characterInfo = new CharacterInfo(model, type, 10, 0, 0, role, model, 0, 0);
            var lStats = Add<BaseStats>(lPrefab);
            // The parsed stats are written by field name; vitality becomes the spawned health, as
            // the checks of 100 and 50 show, while speed 3, agility 100 and damage 100 are the
            // same for every character built here.
            Set(lStats, "mParsedVitality", vitality);
            Set(lStats, "mParsedSpeed", 3f);
            Set(lStats, "mParsedAgility", 100f);
            Set(lStats, "mParsedDamage", 100f);
            // A head point 1.7 up and a weapon holder at hand height; the tower test removes this
            // AttributeHolder again for a model with no marked points.
            Add<AttributeHolder>(lPrefab).ModelAttributes.AddRange(new[]
            {
                ActorTests.Attribute(lPrefab, "Head", new Vector3(0, 1.7f, 0), ModelAttributeType.Head),
                ActorTests.Attribute(lPrefab, "Hand", new Vector3(0.4f, 1.2f, 0), ModelAttributeType.WeaponHolder)
            });
            var lCollider = Add<CapsuleCollider>(lPrefab);
            // The capsule is centred one unit above the model's origin.
            lCollider.center = new Vector3(0, 1, 0);
            Add<Rigidbody>(lPrefab);
            var lAnimation = Add<Animation>(lPrefab);
            // Each name gets its own empty clip over frames 0 to 15, which is enough for IsPlaying
            // checks by name.
            foreach (var lClip in clips)
                lAnimation.AddClip(new AnimationClip(), lClip, 0, 15);
            Add<CharacterWeaponHolder>(lPrefab);
            Add<AnimationEventManager>(lPrefab);
            return lPrefab;
        }

        private static GameObject Mob(string model, float vitality)
        {
            // Mobs get five clips: init, idle, walk, the bare-handed attack and death; the first
            // test checks init and attack bare by name.
            var lPrefab = Character(model, ModelType.Mob, CreatureRole.Mob, vitality, "init", "idle", "walk", "attack bare", "death");
            Add<NPCActionScript>(lPrefab);
            Add<NPCAnimation>(lPrefab);
            Add<NavMeshAgent>(lPrefab);
            Add<NPCNavigator>(lPrefab);
            Add<NPCTargeting>(lPrefab);
            Add<NPCBehavior>(lPrefab);
            return lPrefab;
        }

        private static GameObject Player(string model, float vitality)
        {
            // Three clips for each of four weapons plus six more gives 18 clips, for example idle
            // katana, run katana and attack katana.
            var lClips = new[] { "katana", "revolver", "shotgun", "crossbow" }
                .SelectMany(w => new[] { "idle " + w, "run " + w, "attack " + w })
                .Concat(new[] { "run forward", "run backward", "run left", "run right", "idle chainsaw", "death" });
            var lPrefab = Character(model, ModelType.Player, CreatureRole.Player, vitality, lClips.ToArray());
            Add<PlayerActionScript>(lPrefab);
            Add<PlayerInput>(lPrefab);
            Add<PlayerAimer>(lPrefab);
            Add<PlayerMovement>(lPrefab);
            Add<PlayerAnimation>(lPrefab);
            Add<CharacterPerkManager>(lPrefab);
            Add<NewPerkExecutor>(lPrefab);
            return lPrefab;
        }

        [Fact]
        public void AMobTickedByItsTreeWalksToThePlayerAndHitsIt()
        {
            EnterLevel("Secret Level");
            Player("DraviDex", 100);
            Mob("Zombie", 50);
            // Spawn keys are the lowercase model names, so dravidex and zombie reach the DraviDex
            // and Zombie prefabs built above.
            var lPlayer = StaticResourceManager.ResourceManager.SpawnCharacter("dravidex", Vector3.zero, Quaternion.identity);
            var lMob = StaticResourceManager.ResourceManager.SpawnCharacter("zombie", new Vector3(0, 0, 8), Quaternion.identity);
            var lPlayerStats = lPlayer.GetComponent<BaseStats>();
            Assert.Equal(100, lPlayerStats.Health);

            // The mob rises with its init clip, then the tree walks it to the player and starts
            // the bare-handed attack clip.
            var lAnimation = lMob.GetComponent<Animation>();
            // After 10 steps the mob is still in its init clip and has not left z 8.
            Engine.Run(10);
            Assert.True(lAnimation.IsPlaying("init"));
            Assert.Equal(new Vector3(0, 0, 8), lMob.transform.position);
            // RunUntil gives up after 300 steps; within them the mob must reach its attack clip
            // and stand closer than 1.5 to the player.
            Assert.True(Engine.RunUntil(() => lAnimation.IsPlaying("attack bare"), 300));
            Assert.True(Vector3.Distance(lMob.transform.position, lPlayer.transform.position) < 1.5f);
            Assert.Same(lPlayer.transform, lMob.GetComponent<NPCTargeting>().TargetTransform);
            Assert.True(lMob.GetComponent<NPCTargeting>().TargetVisible());

            // The clip's damage event, as the engine sends it at its frame.
            lMob.SendMessage("Execute", "Damage_bare", SendMessageOptions.RequireReceiver);
            // The range allows a base hit of 15 scaled from 0.95 up to 1.5 times 1.05: health must
            // lie between 100 - 23.625 = 76.375 and 100 - 14.25 = 85.75.
            Assert.InRange(lPlayerStats.Health, 100 - 15 * 1.5f * 1.05f, 100 - 15 * 0.95f);
            // The HUD holds a whole number: a health of 80.5 must show as 80, the truncation of
            // the cast.
            Assert.Equal((int)lPlayerStats.Health, Get<HudData>().PlayerHealth);

            // After the attack the mob stands still for its delay.
            var lNavigator = lMob.GetComponent<NPCNavigator>();
            // MovementPause must come on within 10 steps of the hit and go off again within 40
            // more.
            Assert.True(Engine.RunUntil(() => lNavigator.MovementPause, 10));
            Assert.True(Engine.RunUntil(() => !lNavigator.MovementPause, 40));
        }

        [Fact]
        public void ThePlayerSpawnsOnPreStartWithRespawnInvulnerabilityAndIsRebuiltOnASkinChange()
        {
            EnterLevel("Secret Level");
            Player("DraviDex", 100);
            Player("DraviDexNinja", 100);
            // The spawner is created inactive and turned on only after its position and component
            // are in place, since Unity runs Awake and OnEnable on an inactive object only once it
            // is activated.
            var lSpawner = new GameObject("PlayerSpawner");
            lSpawner.SetActive(false);
            lSpawner.transform.position = new Vector3(5, 0, 5);
            lSpawner.AddComponent<PlayerSpawner>();
            lSpawner.SetActive(true);

            // PreStartCurrentLevel spawns the player here; Single asserts exactly one creature
            // holds the Player role.
            LevelEvents.PreStartCurrentLevel();
            var lPlayer = CreatureRegistry.FindByRole(CreatureRole.Player).Single().Stats;
            // The default skin gives the DraviDex prefab, named with Unity's (Clone) suffix, at
            // the spawner's position.
            Assert.Equal("DraviDex(Clone)", lPlayer.name);
            Assert.Equal(new Vector3(5, 0, 5), lPlayer.transform.position);
            var lStats = lPlayer.GetComponent<BaseStats>();
            Assert.True(lStats.Invulnreability);
            // The weapon holder names the primary weapon in lower case.
            Assert.Equal(Get<IEquipmentProxy>().PrimaryWeapon.ToLower(), lPlayer.characterWeaponHolder.WeaponName);
            // Respawn invulnerability is on right after the spawn and must be gone after 150
            // steps.
            Engine.Run(5 * 30);
            Assert.False(lStats.Invulnreability);

            // The player walks off and is hurt, then puts on the Ninja skin: the new model takes
            // its place, health and no respawn invulnerability, with the skin's speed bonus.
            lPlayer.transform.position = new Vector3(1, 0, 2);
            // 30 damage takes health from 100 to 70, which the replacing model must keep.
            lStats.ReceiveDamage(30, true);
            Get<DraviDex.Player.IPlayerStuff>().Equipment.Skin = Get<IHunterDb>().Skins["Ninja"];
            Engine.Run(2);
            var lNinja = CreatureRegistry.FindByRole(CreatureRole.Player).Single().Stats;
            Assert.Equal("DraviDexNinja(Clone)", lNinja.name);
            // The old instance is deactivated rather than left running beside the new one.
            Assert.False(lPlayer.gameObject.activeSelf);
            Assert.Equal(new Vector3(1, 0, 2), lNinja.transform.position);
            var lNinjaStats = lNinja.GetComponent<BaseStats>();
            Assert.Equal(70, lNinjaStats.Health);
            Assert.False(lNinjaStats.Invulnreability);
            // Base speed 3 with the skin's bonus must read 3.3 to three decimals, a tenth more.
            Assert.Equal(3.3f, lNinjaStats.Speed, 3);
            Assert.Equal("DraviDexNinja", Get<IEquipmentProxy>().Skin);
        }

        [Fact]
        public void TheEquippedModelsArePreloadedAndOnlyTheNewestSkinRequestRuns()
        {
            // Runs from the menu without entering a level, so only the equipment proxy and the
            // resource storage take part.
            BootToMenu();
            var lProxy = Get<IEquipmentProxy>();
            var lResources = StaticResourceManager.ResourceManager;
            Assert.Equal("DraviDex", lProxy.Skin);
            Assert.Equal(Get<DraviDex.Player.IPlayerStuff>().Equipment.PrimaryWeapon.PrefabName, lProxy.PrimaryWeapon);
            // The primary weapon's model is loaded before any spawn.
            Assert.NotNull(lResources.GetWeaponModel(lProxy.PrimaryWeapon));

            // The skin is put on at once and the replaced model leaves the storage.
            var lEquipment = Get<DraviDex.Player.IPlayerStuff>().Equipment;
            var lSkins = Get<IHunterDb>().Skins;
            // Ninja's model is ready, so the proxy switches at once, and DraviDex, no longer worn,
            // leaves the storage.
            lEquipment.Skin = lSkins["Ninja"];
            Assert.Equal("DraviDexNinja", lProxy.Skin);
            Assert.Null(lResources.GetCharacterModel("DraviDex"));

            // Hunter's model is loaded again from its bundle; of the two skins chosen meanwhile
            // only the newest follows it.
            var lSeen = new List<string>();
            ((System.ComponentModel.INotifyPropertyChanged)lProxy).PropertyChanged += (s, e) => { if (e.PropertyName == "Skin") lSeen.Add(lProxy.Skin); };
            // Hunter's model left the storage above, so this request waits for its load; Ninja and
            // Vampire are asked for before it finishes.
            lEquipment.Skin = lSkins["Hunter"];
            lEquipment.Skin = lSkins["Ninja"];
            lEquipment.Skin = lSkins["Vampire"];
            // No Skin change is raised while Hunter's load is pending.
            Assert.Empty(lSeen);
            Assert.True(Engine.RunUntil(() => lProxy.Skin == "DraviDexVampire", 100));
            // Exactly two changes: Hunter's DraviDex model once loaded, then Vampire, the newest;
            // Ninja, chosen in between, is never reported.
            Assert.Equal(new[] { "DraviDex", "DraviDexVampire" }, lSeen);
            Assert.NotNull(lResources.GetCharacterModel("DraviDexVampire"));
            // Only the worn Vampire model stays; both Ninja and DraviDex leave the storage.
            Assert.Null(lResources.GetCharacterModel("DraviDexNinja"));
            Assert.Null(lResources.GetCharacterModel("DraviDex"));
        }

        [Fact]
        public void ThePlayersDeathDivesTheDeathCameraInSlowMotionThenReportsTheDeath()
        {
            EnterLevel("Secret Level");
            Player("DraviDex", 100);
            var lFollow = new GameObject("Main Camera").AddComponent<FollowCamera>();
            // A scene toggle turns the camera off and on again before the player comes.
            lFollow.gameObject.SetActive(false);
            lFollow.gameObject.SetActive(true);
            var lDeathCamera = new GameObject("Death Camera").AddComponent<PlayerDeathCamera>();
            // lDead records the argument of OnPlayerDeath and stays null until the death is
            // reported.
            CharacterStatInteraction lDead = null;
            DraviDex.GameEvents.OnPlayerDeath += s => lDead = s;

            // The follow camera takes the spawned player and keeps to it.
            var lPlayer = StaticResourceManager.ResourceManager.SpawnCharacter("dravidex", Vector3.zero, Quaternion.identity).GetComponent<CharacterStatInteraction>();
            // Spawning the player hands its transform to the follow camera, and the death camera
            // starts disabled.
            Assert.Same(lPlayer.transform, lFollow.targetTransform);
            Assert.False(lDeathCamera.camera.enabled);
            lPlayer.transform.position = new Vector3(3, 0, 4);
            // One step brings the follow camera to the player's new position.
            Engine.Run(1);
            Assert.Equal(lPlayer.transform.position, lFollow.transform.position);

            // Killed by the level, with no frame rate target (the engine's default): the death
            // camera dives in slow motion with the level's events held, then the death is reported
            // and time runs again.
            Application.targetFrameRate = -1;
            // InstaDeath with 1000 damage kills outright; the follow camera drops its target at
            // once, before any step.
            lPlayer.ReceiveDamageFromScene(SceneDamagerType.InstaDeath, 1000);
            Assert.Null(lFollow.targetTransform);
            Engine.Run(2);
            // Two steps in, time runs at 0.3, level events are blocked and the enabled death
            // camera stands between heights 6 and 16.
            Assert.Equal(0.3f, Time.timeScale);
            Assert.True(LevelEvents.LevelEventsBlocked);
            Assert.True(lDeathCamera.camera.enabled);
            Assert.InRange(lDeathCamera.transform.position.y, 6, 16);
            Assert.Null(lDead);
            // The death is reported within 300 steps, and only then are time scale, level events
            // and the death camera put back.
            Assert.True(Engine.RunUntil(() => lDead != null, 300));
            Assert.Same(lPlayer, lDead);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(LevelEvents.LevelEventsBlocked);
            Assert.False(lDeathCamera.camera.enabled);
            // The dive ends at height 6, the low end of the range checked during it.
            Assert.Equal(6f, lDeathCamera.transform.position.y, 3);
        }

        private static T Hazard<T>(string name, int trapId = -1) where T : Component
        {
            // The object is built inactive so the trap id is in place before the component's Awake
            // and OnEnable run at activation; the caller activates it, and the default -1 serves
            // hazards with no link.
            var lObject = new GameObject(name);
            lObject.SetActive(false);
            var lComponent = lObject.AddComponent<T>();
            // C# does not cast a type parameter straight to a class type, hence the cast through
            // object; a component that is both slave and master would get the id on both sides.
            if (lComponent is AbstractTrapSlave)
                ((AbstractTrapSlave)(object)lComponent).TrapSlaveId = trapId;
            if (lComponent is AbstractTrapMaster)
                ((AbstractTrapMaster)(object)lComponent).TrapMasterId = trapId;
            return lComponent;
        }

        [Fact]
        public void APressurePlateRaisesSpikesAndFlamesThatHurtOnlyThePlayerAndATimerOpensAGate()
        {
            EnterLevel("Secret Level");
            Player("DraviDex", 100);
            Mob("Zombie", 50);
            var lPlayer = StaticResourceManager.ResourceManager.SpawnCharacter("dravidex", Vector3.zero, Quaternion.identity);
            var lMob = StaticResourceManager.ResourceManager.SpawnCharacter("zombie", new Vector3(0, 0, 20), Quaternion.identity);

            // The plate, the spikes it raises (animated, with a sound and a collider it enables),
            // the flames it shows, a gate on a timer and a patch where bots lose their agent.
            var lPlate = Hazard<ColliderTrapMaster>("Plate", 41);
            lPlate.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            // Only Player models set off the plate, and only after a 0.5 delay.
            lPlate.TriggeredBy.Add(ModelType.Player);
            lPlate.TriggerDelayTime = 0.5f;
            var lSpikes = Hazard<SceneCollisionDamagingElement>("Spikes");
            lSpikes.sceneDamagerType = SceneDamagerType.Spikes;
            lSpikes.Damage = 20;
            lSpikes.DamagedTypes.Add(ModelType.Player);
            var lSpikesCollider = lSpikes.gameObject.AddComponent<BoxCollider>();
            // The spikes' collider starts off; the plate firing must enable it.
            lSpikesCollider.enabled = false;
            lSpikes.gameObject.AddComponent<ColliderEnabler>().TrapSlaveId = 41;
            var lSpikesTrap = lSpikes.gameObject.AddComponent<TrapSlave>();
            lSpikesTrap.TrapSlaveId = 41;
            var lAnimation = lSpikes.gameObject.AddComponent<Animation>();
            lAnimation.AddClip(new AnimationClip(), "spikes up", 0, 30);
            // One clip serves as the Animation's default and as the clip the trap slave plays.
            lAnimation.clip = lSpikesTrap.AnimationClip = lAnimation.GetClip("spikes up");
            // One second of mono samples at 44100 Hz gives the trap a sound to play.
            lSpikesTrap.Sound = AudioClip.Create("spikes", 44100, 1, 44100, false, false);
            var lFlames = Hazard<GameObjectEnablerSlave>("Flames", 41);
            var lFire = lFlames.gameObject.AddComponent<SceneParticleDamagingElement>();
            lFire.sceneDamagerType = SceneDamagerType.Fire;
            lFire.Damage = 5;
            lFire.DamagedTypes.Add(ModelType.Player);
            var lTimer = Hazard<TimerTrapMaster>("Gate Timer", 42);
            // With periods of 1 and 2, the gate's collider must be off within 30 steps of the
            // level start.
            lTimer.FirstPeriod = 1;
            lTimer.SecondPeriod = 2;
            var lGate = Hazard<ColliderDisabler>("Gate", 42);
            var lGateCollider = lGate.gameObject.AddComponent<BoxCollider>();
            var lMud = Hazard<NavMeshDisabler>("Mud");
            lMud.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            // All hazards are activated together, only after every link is set.
            foreach (var lHazard in new Component[] { lPlate, lSpikes, lFlames, lTimer, lGate, lMud })
                lHazard.gameObject.SetActive(true);
            StartLevel("Secret Level", 5);
            // The flames stay hidden until the plate fires.
            Assert.False(lFlames.gameObject.activeSelf);

            // A mob on the plate does nothing; the player sets it off after its delay.
            var lPlayerCollider = lPlayer.GetComponent<Collider>();
            // The mob goes first; Mob is not in TriggeredBy, so it must not start the delay.
            lPlate.SendMessage("OnTriggerEnter", lMob.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
            lPlate.SendMessage("OnTriggerEnter", lPlayerCollider, SendMessageOptions.RequireReceiver);
            // After 10 steps the delay has not run out; after 6 more the spikes are up, with
            // collider on, clip and sound playing at the effect volume and flames shown.
            Engine.Run(10);
            Assert.False(lSpikesCollider.enabled);
            Engine.Run(6);
            Assert.True(lSpikesCollider.enabled);
            Assert.True(lAnimation.IsPlaying("spikes up"));
            Assert.True(lSpikes.audio.isPlaying);
            Assert.Equal(Get<IAudioSettings>().EffectVolume, lSpikes.audio.volume);
            Assert.True(lFlames.gameObject.activeSelf);

            // Spikes and flames hurt the player, not the mob.
            lSpikes.SendMessage("OnTriggerEnter", lPlayerCollider, SendMessageOptions.RequireReceiver);
            lSpikes.SendMessage("OnTriggerEnter", lMob.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
            lFire.SendMessage("OnParticleCollision", lPlayer, SendMessageOptions.RequireReceiver);
            // 20 from the spikes and 5 from the fire take 100 to 75; the mob keeps its 50 because
            // only Player is in DamagedTypes.
            Assert.Equal(75, lPlayer.GetComponent<BaseStats>().Health);
            Assert.Equal(50, lMob.GetComponent<BaseStats>().Health);

            // The timer opens the gate a second after the level started; the mud takes the mob's
            // agent away.
            Assert.True(Engine.RunUntil(() => !lGateCollider.enabled, 30));
            // The mud disables the mob's NavMeshAgent and turns its rigidbody non-kinematic.
            lMud.SendMessage("OnTriggerEnter", lMob.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
            Assert.False(lMob.GetComponent<NavMeshAgent>().enabled);
            Assert.False(lMob.GetComponent<Rigidbody>().isKinematic);
        }

        /// <summary>
        /// The instances waiting in a loader's pool.
        /// </summary>
        private static GameObject[] Pooled(ResourceType type, string key)
        {
            // Finds the node for the resource type and its loading manager; First throws if no
            // node of that type exists.
            var lManager = ((NewResourceManager)StaticResourceManager.ResourceManager).Nodes.First(n => n.resourceType == type).resourceLoaderBase.dynamicResourceLoadingManager;
            // The loader list and each loader's stack are private, so both are read by field name
            // through reflection.
            var lLoaders = (List<DynamicResourceLoader>)typeof(DynamicResourceLoadingManager).GetField("DynamicResources", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lManager);
            var lLoader = lLoaders.FirstOrDefault(l => l.Identifier == key);
            // A key with no loader gives an empty array; otherwise the stack is copied, so the
            // result does not follow later pool changes.
            return lLoader == null ? new GameObject[0] : ((Stack<GameObject>)typeof(DynamicResourceLoader).GetField("GameObjects", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lLoader)).ToArray();
        }

        [Fact]
        public void PreInstantiatedMobsAreReusedAndGoBackToThePoolWhenTheLevelIsAborted()
        {
            EnterLevel("Secret Level");
            Mob("Zombie", 50);
            var lLevel = new GameObject("Level Pool");
            // The PreInstantiator is set up while its object is inactive and runs once the object
            // is activated.
            lLevel.SetActive(false);
            var lPre = lLevel.AddComponent<PreInstantiator>();
            // Two zombies, plus one of each perk: the health and skull perk pools each hold one.
            lPre.Instantiables.Add(new PreInstantiator.InstantiateEntry { resourceType = ResourceType.CharacterModels, resourceName = "zombie", amount = 2 });
            lPre.Instantiables.Add(new PreInstantiator.InstantiateEntry { resourceType = ResourceType.Perks, instantiateAllOfType = true, amount = 1 });
            lLevel.SetActive(true);
            Engine.Run(3);

            // Pre-instantiated mobs wait asleep, armed by their first run and not yet registered.
            var lPool = Pooled(ResourceType.CharacterModels, "zombie");
            Assert.Equal(2, lPool.Length);
            Assert.All(lPool, z => Assert.False(z.activeSelf));
            // Though inactive, each pooled zombie already has a weapon equipped, and none is
            // registered as a Mob.
            Assert.All(lPool, z => Assert.True(z.GetComponent<CharacterWeaponHolder>().weaponEquipped));
            Assert.Empty(CreatureRegistry.FindByRole(CreatureRole.Mob));
            Assert.Single(Pooled(ResourceType.Perks, "health"));
            Assert.Single(Pooled(ResourceType.Perks, "skull"));

            // A spawn takes one from the pool and its second run registers it.
            var lZombie = StaticResourceManager.ResourceManager.SpawnCharacter("zombie", new Vector3(1, 0, 1), Quaternion.identity);
            // The spawned zombie is one of the two pooled objects, leaving one in the pool.
            Assert.Contains(lZombie, lPool);
            Assert.Single(Pooled(ResourceType.CharacterModels, "zombie"));
            Assert.Equal(new Vector3(1, 0, 1), lZombie.transform.position);
            Assert.Same(lZombie, CreatureRegistry.FindByRole(CreatureRole.Mob).Single().GameObject);
            // 20 damage takes health to 30, so the reset to 50 after reuse can be seen.
            lZombie.GetComponent<BaseStats>().ReceiveDamage(20, true);

            // Aborting the level sends it back; the next spawn reuses it fresh.
            LevelEvents.FinishCurrentLevel();
            // Finishing the level deactivates the zombie, returns it to the pool, two again, and
            // removes it from the registry.
            Assert.False(lZombie.activeSelf);
            Assert.Equal(2, Pooled(ResourceType.CharacterModels, "zombie").Length);
            Assert.Empty(CreatureRegistry.FindByRole(CreatureRole.Mob));
            // The next spawn takes the same zombie back with its health reset to 50.
            Assert.Same(lZombie, StaticResourceManager.ResourceManager.SpawnCharacter("zombie", Vector3.zero, Quaternion.identity));
            Assert.Equal(50, lZombie.GetComponent<BaseStats>().Health);
            // OnDeath is private and read by reflection; Single checks that reuse left exactly one
            // NPCAnimation handler instead of adding one at each spawn.
            var lDeath = (Delegate)typeof(CharacterStatInteraction).GetField("OnDeath", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lZombie.GetComponent<CharacterStatInteraction>());
            Assert.Single(lDeath.GetInvocationList(), x => x.Target is NPCAnimation);

            // A timed destroy returns a pooled object after its time and destroys anything else.
            var lDebris = new GameObject("Debris");
            DynamicObject.Destroy(lZombie, 1f);
            DynamicObject.Destroy(lDebris, 1f);
            // Both must survive 15 steps and be gone after 16 more: the zombie deactivated and
            // back in the pool, the plain object destroyed, which Unity's bool conversion reports
            // as false.
            Engine.Run(15);
            Assert.True(lZombie.activeSelf);
            Assert.True(lDebris);
            Engine.Run(16);
            Assert.False(lZombie.activeSelf);
            Assert.Equal(2, Pooled(ResourceType.CharacterModels, "zombie").Length);
            Assert.False(lDebris);

            // Sent back by an abort before its timed destroy is due, then taken again: it stays in
            // use past that time, and the pool holds the other one only.
            lZombie = StaticResourceManager.ResourceManager.SpawnCharacter("zombie", Vector3.zero, Quaternion.identity);
            DynamicObject.Destroy(lZombie, 1f);
            // The abort returns the zombie before its timed destroy is due, and the spawn after it
            // takes the zombie again.
            LevelEvents.FinishCurrentLevel();
            Assert.Same(lZombie, StaticResourceManager.ResourceManager.SpawnCharacter("zombie", Vector3.zero, Quaternion.identity));
            // After 31 steps, more than the earlier timed destroy took, the zombie is still active
            // and the pool holds only the other one.
            Engine.Run(31);
            Assert.True(lZombie.activeSelf);
            Assert.Single(Pooled(ResourceType.CharacterModels, "zombie"));
        }

        private static CharacterSpecialEffects Effects(string model, params CharacterEffects.CharacterEffectEntry[] entries)
        {
            // Adds the effects component to the bundle prefab, so it must happen before that model
            // is spawned.
            var lEffects = StaticResourceManager.ResourceManager.GetCharacterModel(model).AddComponent<CharacterSpecialEffects>();
            lEffects.characterEffects = new CharacterEffects();
            lEffects.characterEffects.characterEffectEntries.AddRange(entries);
            return lEffects;
        }

        private static CharacterEffects.CharacterEffectEntry Effect(CharacterEffectType type, string name, float duration)
        {
            // Every entry gets probability 1, so the tests can count one effect per event.
            return new CharacterEffects.CharacterEffectEntry { CharacterEffectType = type, EffectName = name, EffectDuration = duration, EffectProbability = 1 };
        }

        private static int Shown(string name)
        {
            // Counts objects named with Unity's (Clone) suffix; FindObjectsOfType skips inactive
            // objects, so pooled copies are not counted.
            return UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == name + "(Clone)");
        }

        [Fact]
        public void EffectsShowOnRespawnHitAndDeathAndTheMuzzleFlashBurstsThenReturnsToItsPool()
        {
            EnterLevel("Secret Level");
            var lResources = StaticResourceManager.ResourceManager;
            // The revolver's model marks its muzzle; its damaging element is a flash that bursts
            // and lives half a second.
            ActorTests.GiveParticleSource("revolver");
            var lElement = lResources.GetWeaponDamagingElement("revolver");
            var lMaster = lElement.AddComponent<WeaponParticleOpertorMaster>();
            // The flash lives 0.5 and emits at least 5 particles in each burst.
            lMaster.TimeToLife = 0.5f;
            var lFlashObject = new GameObject("Flash");
            lFlashObject.transform.parent = lElement.transform;
            lFlashObject.AddComponent<ParticleEmitter>().minEmission = 5;
            var lOperator = lFlashObject.AddComponent<WeaponParticleEffectOperator>();
            lOperator.Root = lMaster;
            lOperator.particleEffectType = WeaponParticleEffectOperator.ParticleEffectType.Flash;
            Effects("DraviDex", Effect(CharacterEffectType.Respawn, "Respawn", 1), Effect(CharacterEffectType.DamageReceive, "Blood", 1));
            Player("DraviDex", 100);
            Effects("Zombie", Effect(CharacterEffectType.Death, "Blood", 2));
            Mob("Zombie", 50);

            // The respawn effect shows behind the new player for its second.
            var lPlayer = lResources.SpawnCharacter("dravidex", Vector3.zero, Quaternion.identity);
            // One respawn effect appears at Vector3.back, one unit behind a player at the origin
            // facing forward, and none remains after 31 steps.
            Assert.Equal(1, Shown("Respawn"));
            Assert.Equal(Vector3.back, UnityEngine.Object.FindObjectsOfType<GameObject>().First(g => g.name == "Respawn(Clone)").transform.position);
            Engine.Run(31);
            Assert.Equal(0, Shown("Respawn"));

            // With the revolver in hand, a shot bursts the flash at the muzzle; it goes back to its
            // pool after its life.
            lPlayer.GetComponent<CharacterWeaponHolder>().ChangeWeapon("Revolver");
            // One step passes between the weapon change and the shot.
            Engine.Run(1);
            lPlayer.SendMessage("Execute", "Damage_revolver", SendMessageOptions.RequireReceiver);
            var lFlash = UnityEngine.Object.FindObjectsOfType<WeaponParticleEffectOperator>().Single();
            // The particle count is kept so the second burst can be checked to add the five of
            // minEmission.
            var lParticles = lFlash.particleEmitter.particleCount;
            var lPlayerMuzzle = lPlayer.GetComponentsInChildren<ModelAttribute>().Single(a => a.modelAttributeTypes.Contains(ModelAttributeType.ParticleSource));
            // The flash's root sits at the player's muzzle point.
            Assert.Equal(lPlayerMuzzle.transform.position, lFlash.transform.root.position);
            Engine.Run(16);
            Assert.False(lFlash.gameObject.activeInHierarchy);
            // After 16 steps the flash is inactive and its element is the single pooled revolver
            // element.
            Assert.Single(Pooled(ResourceType.WeaponDamagingElements, "revolver"));
            lPlayer.SendMessage("Execute", "Damage_revolver", SendMessageOptions.RequireReceiver);
            // The second shot takes the same flash from the pool and adds 5 particles to the count
            // kept before.
            Assert.True(lFlash.gameObject.activeInHierarchy);
            Assert.Equal(lParticles + 5, lFlash.particleEmitter.particleCount);
            Engine.Run(16);

            // A claw shows blood on the player for 0.3 s; the mob's death shows its own blood and
            // its body goes after five seconds.
            var lMob = lResources.SpawnCharacter("zombie", new Vector3(0, 0, 1), Quaternion.Euler(0, 180, 0));
            lMob.SendMessage("Execute", "Damage_bare", SendMessageOptions.RequireReceiver);
            Assert.True(lPlayer.GetComponent<BaseStats>().Health < 100);
            Assert.Equal(1, Shown("Blood"));
            // The blood from the hit is gone after 10 steps.
            Engine.Run(10);
            Assert.Equal(0, Shown("Blood"));
            // Away from the origin, the death's blood still stands upright.
            lMob.transform.position = new Vector3(30, 0, 40);
            lMob.GetComponent<CharacterStatInteraction>().ReceiveDamageFromScene(SceneDamagerType.InstaDeath, 1000);
            Assert.Equal(1, Shown("Blood"));
            var lBlood = UnityEngine.Object.FindObjectsOfType<GameObject>().First(g => g.name == "Blood(Clone)" && g.activeInHierarchy);
            // The death's blood has its up axis vertical to three decimals.
            Assert.Equal(1f, lBlood.transform.up.y, 3);
            // The mob's blood is gone after 61 steps while the body stays; the body is deactivated
            // 90 steps later.
            Engine.Run(61);
            Assert.Equal(0, Shown("Blood"));
            Assert.True(lMob.activeSelf);
            Engine.Run(90);
            Assert.False(lMob.activeSelf);
        }

        [Fact]
        public void CharactersSoundTheirAttacksPerksAndDeathsAtTheEffectsVolume()
        {
            EnterLevel("Secret Level");
            var lSettings = Get<IAudioSettings>();
            lSettings.EffectVolume = 0.4f;
            var lResources = StaticResourceManager.ResourceManager;
            lResources.GetCharacterModel("DraviDex").AddComponent<CharacterSoundManager>();
            Player("DraviDex", 100);
            lResources.GetCharacterModel("Zombie").AddComponent<CharacterSoundManager>().characterDeathSound = "death zombie";
            Mob("Zombie", 50);
            var lPlayer = lResources.SpawnCharacter("dravidex", Vector3.zero, Quaternion.identity);
            var lMob = lResources.SpawnCharacter("zombie", new Vector3(0, 0, 5), Quaternion.identity);
            var lPlayerAudio = lPlayer.GetComponent<CharacterSoundManager>().audio;
            var lMobAudio = lMob.GetComponent<CharacterSoundManager>().audio;
            var lUi = new GameObject("Button Sound").AddComponent<SimpleSoundPlayer>();
            // After one step the sources carry the set volume; later changes apply without a step,
            // including the plain SimpleSoundPlayer.
            Engine.Run(1);
            Assert.Equal(0.4f, lPlayerAudio.volume);
            Assert.Equal(0.4f, lUi.audio.volume);
            lSettings.EffectVolume = 0.7f;
            Assert.Equal(0.7f, lPlayerAudio.volume);
            Assert.Equal(0.7f, lMobAudio.volume);
            Assert.Equal(0.7f, lUi.audio.volume);

            // Attack sound events sound the weapon's clip; steps have none.
            Assert.NotNull(lResources.ShortSoundByName("attack revolver"));
            // Sound_step has no clip, so nothing plays; Sound_attack plays the weapon's attack
            // sound, whose clip attack revolver exists.
            lPlayer.SendMessage("Execute", "Sound_step", SendMessageOptions.RequireReceiver);
            Assert.False(lPlayerAudio.isPlaying);
            lPlayer.SendMessage("Execute", "Sound_attack", SendMessageOptions.RequireReceiver);
            Assert.True(lPlayerAudio.isPlaying);
            Engine.Run(1);
            // The mob's attack event names its clip directly.
            lMob.SendMessage("Execute", "Sound_attack bare", SendMessageOptions.RequireReceiver);
            Assert.True(lMobAudio.isPlaying);
            Engine.Run(1);

            // A perk sounds its clip and a weapon change silences the player.
            lPlayer.GetComponent<CharacterPerkManager>().Add(PerkInfoHolder.Instance.perkInfos.First(p => p.PerkName == "Invulnerability"));
            Assert.True(lPlayerAudio.isPlaying);
            lPlayer.GetComponent<CharacterWeaponHolder>().ChangeWeapon("Katana");
            Assert.Equal("katana", lPlayer.GetComponent<CharacterWeaponHolder>().WeaponName);
            Assert.False(lPlayerAudio.isPlaying);

            // A dying mob sounds its death.
            Assert.NotNull(lResources.ShortSoundByName("death zombie"));
            // The zombie prefab's death sound was set to death zombie above, and the resource
            // manager finds that clip.
            lMob.GetComponent<CharacterStatInteraction>().ReceiveDamageFromScene(SceneDamagerType.InstaDeath, 1000);
            Assert.True(lMobAudio.isPlaying);
        }

        [Fact]
        public void APlayerOnlyMobWaitsUntilThePlayerIsWithinTheLevelsViewRange()
        {
            EnterLevel("Secret Level");
            Player("DraviDex", 100);
            Mob("Zombie", 50);
            var lPlayer = StaticResourceManager.ResourceManager.SpawnCharacter("dravidex", new Vector3(0, 0, 40), Quaternion.identity);
            var lMob = StaticResourceManager.ResourceManager.SpawnCharacter("zombie", Vector3.zero, Quaternion.identity);
            // At z 40 the player is beyond the range of 25, so after 45 steps the mob has no
            // target and has not moved.
            Engine.Run(45);
            var lNavigator = lMob.GetComponent<NPCNavigator>();
            Assert.Equal(25, lMob.GetComponent<NPCTargeting>().VisibilityRange);
            Assert.Null(lNavigator.Target);
            Assert.Equal(Vector3.zero, lMob.transform.position);

            lPlayer.transform.position = new Vector3(0, 0, 20);
            // At z 20 the player is within 25; the mob must take it as target within 30 steps and
            // then move forward more than 0.5 in 10 more.
            Assert.True(Engine.RunUntil(() => lNavigator.Target == lPlayer.transform, 30));
            Engine.Run(10);
            Assert.True(lMob.transform.position.z > 0.5f);
        }

        [Fact]
        public void ATowerOnlyMobTurnsOnThePlayerOnceThePlayerHitsIt()
        {
            BootToMenu();
            var lLevel = LevelInfoHolder.Instance.LevelInfos.First(l => l.LevelName == "Graveyard");
            // A copy of Graveyard's level info with target logic TowerOnly becomes the current
            // level.
            LevelOperations.CurrentLevelInfo = new Property<PersistentLevelInfo>(new PersistentLevelInfo
            {
                LevelName = lLevel.LevelName, LevelMissionType = lLevel.LevelMissionType, TargetLogic = new List<TargetLogic> { TargetLogic.TowerOnly }
            });
            // Done by hand as EnterLevel does, since the level info here is a changed copy.
            new GameObject("DynamicObject").AddComponent<DynamicObject>();
            Player("DraviDex", 100);
            Mob("Reaper", 50);
            // The bundle holds no tower model: a blank one with no marked points stands for it.
            UnityEngine.Object.DestroyImmediate(Character("Pumpkin", ModelType.Tower, CreatureRole.Tower, 500).GetComponent<AttributeHolder>());
            var lResources = StaticResourceManager.ResourceManager;
            var lTower = lResources.SpawnCharacter("pumpkin", new Vector3(0, 0, 20), Quaternion.identity);
            // The player starts nearer the mob than the tower does, yet the mob first picks the
            // tower.
            var lPlayer = lResources.SpawnCharacter("dravidex", new Vector3(3, 0, 2), Quaternion.identity);
            var lMob = lResources.SpawnCharacter("reaper", Vector3.zero, Quaternion.identity);
            var lNavigator = lMob.GetComponent<NPCNavigator>();
            Assert.True(Engine.RunUntil(() => lNavigator.Target != null, 60));
            Assert.Same(lTower.transform, lNavigator.Target);

            var lPlayerStats = lPlayer.GetComponent<CharacterStatInteraction>();
            // A hit from the player's usable weapon on the mob's collider lowers its health and
            // must turn its target to the player within 30 steps.
            StaticLifeInteraction.DealDamage(lPlayerStats, lMob.GetComponent<Collider>(), lPlayerStats.characterWeaponHolder.UsableWeapon.WeaponInfo);
            Assert.True(lMob.GetComponent<BaseStats>().Health < 50);
            Assert.True(Engine.RunUntil(() => lNavigator.Target == lPlayer.transform, 30));

            // Out of its sight the player leaves it to the tower, which it walks up to and strikes.
            lPlayer.transform.position = new Vector3(0, 0, -40);
            var lAnimation = lMob.GetComponent<Animation>();
            // The mob goes back to the tower and must be attacking it from closer than 3 within
            // 600 steps.
            Assert.True(Engine.RunUntil(() => lNavigator.Target == lTower.transform, 30));
            Assert.True(Engine.RunUntil(() => lAnimation.IsPlaying("attack bare"), 600));
            Assert.True(Vector3.Distance(lMob.transform.position, lTower.transform.position) < 3);
        }

        [Fact]
        public void SpikesAndFireSpareAnInvulnerablePlayerButInstantDeathDoesNot()
        {
            EnterLevel("Secret Level");
            Player("DraviDex", 100);
            var lPlayer = StaticResourceManager.ResourceManager.SpawnCharacter("dravidex", Vector3.zero, Quaternion.identity);
            var lStats = lPlayer.GetComponent<CharacterStatInteraction>();
            // With the Respawn Invulnerability perk, 30 from spikes and 30 from fire leave health
            // at 100.
            lPlayer.GetComponent<CharacterPerkManager>().Add(PerkInfoHolder.Instance.perkInfos.First(p => p.PerkName == "Respawn Invulnerability"));
            var lTypes = new List<ModelType> { ModelType.Player };
            StaticLifeInteraction.SceneDealDamage(-1, SceneDamagerType.Spikes, lPlayer, lTypes, 30);
            StaticLifeInteraction.SceneDealDamage(-1, SceneDamagerType.Fire, lPlayer.GetComponent<Collider>(), lTypes, 30);
            Assert.Equal(100, lPlayer.GetComponent<BaseStats>().Health);
            // InstaDeath kills despite the perk.
            StaticLifeInteraction.SceneDealDamage(-1, SceneDamagerType.InstaDeath, lPlayer, lTypes, 1000);
            Assert.True(lStats.mLifeStats.IsDead);
        }

        [Fact]
        public void ALevelLoadEmptiesThePoolsAndFreesTheResourcesAddedForTheLevel()
        {
            EnterLevel("Secret Level");
            Mob("Zombie", 50);
            var lResources = StaticResourceManager.ResourceManager;
            // Two zombies are pre-instantiated and a Sparks character effect is added from the
            // Pumpkin prefab for this level.
            lResources.PreInstantiate(ResourceType.CharacterModels, "zombie", false, 2);
            lResources.AddResource(ResourceType.CharacterEffects, "Sparks", lResources.GetCharacterModel("Pumpkin"));
            var lPooled = Pooled(ResourceType.CharacterModels, "zombie");
            Assert.Equal(2, lPooled.Length);
            Assert.NotNull(lResources.SpawnCharacterEffect("sparks", Vector3.zero, Quaternion.identity));

            // Loading the menu scene and two steps empty the zombie pool, destroy its instances
            // and drop Sparks, while the zombie model itself can still be spawned.
            Application.LoadLevel("Main Menu");
            Engine.Run(2);
            Assert.Empty(Pooled(ResourceType.CharacterModels, "zombie"));
            Assert.All(lPooled, z => Assert.False(z));
            Assert.Null(lResources.SpawnCharacterEffect("sparks", Vector3.zero, Quaternion.identity));
            Assert.NotNull(lResources.SpawnCharacter("zombie", Vector3.zero, Quaternion.identity));
        }
    }
}
