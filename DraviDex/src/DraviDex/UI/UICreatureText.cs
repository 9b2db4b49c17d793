/*
 * Shows floating HUD texts over a creature: damage, heals, kill score and, for the player, skulls.
 * Texts come from pooled TextEntry objects, with one stack per prefab keyed by the prefab's
 * instance id; GetEntry pops or builds an entry and activates it, and Release pushes it back.
 * Enabling the component takes an entry that follows this transform, and disabling it asks the
 * entry to deactivate itself and return to the pool once its text has faded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DraviDex.UI
{
    public class UICreatureText : MonoBehaviour
    {
        /// <summary>
        /// Static, so every creature using the same prefab shares one pool, and the pools last
        /// across scenes.
        /// </summary>
        private static readonly Dictionary<int, Stack<TextEntry>> Registry = new Dictionary<int, Stack<TextEntry>>();

        public class TextEntry
        {
            private Transform _followTransform;
            private Coroutine _coroutine;

            public TextEntry(GameObject prefab)
            {
                Prefab = prefab;
                // Parents the new instance under HUDRoot.GameObject, so a HUDRoot must have woken
                // before the first entry is built.
                Root = NGUITools.AddChild(HUDRoot.GameObject, prefab);
                Text = Root.GetComponentInChildren<HUDText>();
                Follow = Root.GetComponentInChildren<UIFollowTarget>() ?? Root.AddComponent<UIFollowTarget>();
                // Pooled entries outlive a level, so each level pre-start asks the follower to
                // update its cameras.
                LevelEvents.OnLevelPreStart += ((sender, args) =>
                {
                    if (Follow != null)
                    {
                        Follow.UpdateCameras();
                    }
                });
            }

            public GameObject Prefab { get; private set; }

            public GameObject Root { get; private set; }

            public HUDText Text { get; private set; }

            public UIFollowTarget Follow { get; private set; }

            /// <summary>
            /// Built on first use as an inactive helper object that the follower targets; callers
            /// move this helper instead of retargeting the follower.
            /// </summary>
            private Transform FollowTransform
            {
                get
                {
                    if (_followTransform == null)
                    {
                        var follow = new GameObject("[HUD Follow Target]");
                        NGUITools.SetActive(follow, false);
                        _followTransform = follow.transform;
                        Follow.target = _followTransform;
                    }

                    return _followTransform;
                }
            }

            public void SetFollowTransform(Transform target)
            {
                if (target == null)
                {
                    return;
                }

                FollowTransform.parent = target;
                // Zero local position puts the helper on the target's pivot, and parenting makes
                // it move with the target.
                FollowTransform.localPosition = Vector3.zero;
            }

            public void SetFollowPoint(Vector3 position)
            {
                FollowTransform.parent = null;
                FollowTransform.position = position;
            }

            public void Disable(bool waitUntilEnd)
            {
                // A non-null handle means a disable is already pending, so a second call does
                // nothing.
                if (_coroutine != null)
                {
                    return;
                }

                // Without a HUDRoot, the entry stays active and is never pooled.
                if (HUDRoot.Behaviour == null)
                {
                    return;
                }

                // The coroutine runs on HUDRoot rather than on the creature, so it keeps running
                // after the creature is disabled or destroyed.
                _coroutine = HUDRoot.Behaviour.StartCoroutine(DisableWhenNotVisible(waitUntilEnd));
            }

            public void AbortDisable()
            {
                // Clearing the handle makes a pending DisableWhenNotVisible stop at its check
                // without deactivating or pooling the entry.
                _coroutine = null;
            }

            private IEnumerator DisableWhenNotVisible(bool waitUntilEnd)
            {
                if (Follow != null)
                {
                    yield return new WaitForEndOfFrame();

                    if (_followTransform != null)
                    {
                        // Moving the helper under Root keeps its world position, so the text stays
                        // where the creature was and is not destroyed along with the creature.
                        _followTransform.parent = Root.transform;
                    }
                }

                if (waitUntilEnd)
                {
                    // Polls once per frame until no text of Text is still staying or fading.
                    while (Text.isVisible)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }

                if (_coroutine == null)
                {
                    yield break;
                }

                NGUITools.SetActive(Root.gameObject, false);
                Release(this);
                // Clearing the handle after Release lets the pooled entry be disabled again on its
                // next use.
                AbortDisable();
            }
        }

        /// <summary>
        /// Set only when Awake picks the prefab; when a prefab is set in the inspector, this keeps
        /// its default value.
        /// </summary>
        private ModelType _modelType;

        public GameObject prefab;
        public CharacterStatInteraction creatureStats;
        public Color damageColor = Color.yellow;
        public Color criticalColor = Color.red;
        public Color healColor = Color.green;

        public static TextEntry GetEntry(GameObject prefab)
        {
            Stack<TextEntry> pool;
            var instanceId = prefab.GetInstanceID();

            if (!Registry.TryGetValue(instanceId, out pool))
            {
                pool = new Stack<TextEntry>();
                Registry.Add(instanceId, pool);
            }

            // Example: creature A is disabled and its entry returns to the stack after fading;
            // creature B, using the same prefab, then reuses that entry instead of building a new
            // one.
            var entry = pool.Count <= 0 ? new TextEntry(prefab) : pool.Pop();
            NGUITools.SetActive(entry.Root, true);
            return entry;
        }

        /// <summary>
        /// Entries whose prefab is gone are dropped; a pool for a prefab exists once GetEntry has
        /// run for it.
        /// </summary>
        public static void Release(TextEntry entry)
        {
            if (entry == null)
            {
                return;
            }

            if (entry.Prefab == null)
            {
                return;
            }

            Stack<TextEntry> pool;

            if (Registry.TryGetValue(entry.Prefab.GetInstanceID(), out pool))
            {
                pool.Push(entry);
            }
        }

        private TextEntry Entry { get; set; }

        public HUDText Text
        {
            get { return Entry != null ? Entry.Text : null; }
        }

        public void Awake()
        {
            if (creatureStats == null)
            {
                creatureStats = NGUITools.FindInParents<CharacterStatInteraction>(gameObject);
            }

            if (prefab == null)
            {
                _modelType = creatureStats != null && creatureStats.characterInfo != null
                                 ? creatureStats.characterInfo.ModelType
                                 : ModelType.None;

                // Player uses the player prefab, while Mob, EnemyTower and Crate use the zombie
                // prefab; any other type leaves prefab null, so the creature shows no text.
                switch (_modelType)
                {
                        case ModelType.Player:
                        prefab = HUDTextSetup.PlayerTextPrefab;
                        break;
                        case ModelType.Mob:
                        case ModelType.EnemyTower:
                        case ModelType.Crate:
                        prefab = HUDTextSetup.ZombieTextPrefab;
                        break;
                }
            }

            if (creatureStats != null)
            {
                // Hooked once here, so these handlers stay attached across every disable and
                // enable.
                creatureStats.OnDamageReceived += OnDamageReceived;
                creatureStats.OnDamageReceivedFromScene += OnDamageReceivedFromScene;
                creatureStats.OnHealed += OnHealed;
                creatureStats.OnDeath += OnDeath;
            }
        }

        public void Start()
        {
        }

        public void OnEnable()
        {
            // A creature with no text prefab takes no entry and shows no numbers.
            if (prefab == null)
            {
                return;
            }

            Entry = GetEntry(prefab);
            Entry.AbortDisable();
            Entry.SetFollowTransform(transform);

            switch (_modelType)
            {
                    case ModelType.Player:
                    // Attached on enable and removed on disable, so the static perk event only
                    // reaches an enabled player.
                    CharacterPerkManager.OnPerkUsed += OnPerkUsed;
                    break;
            }
        }

        public void OnDisable()
        {
            if (Entry != null)
            {
                // True keeps the text on screen until its last number has faded, and only then is
                // the entry pooled.
                Entry.Disable(true);
            }

            switch (_modelType)
            {
                    case ModelType.Player:
                    CharacterPerkManager.OnPerkUsed -= OnPerkUsed;
                    break;
            }
        }

        private void OnDamageReceived(CharacterStatInteraction oSourceStats, float pDamage,
                                      IWeaponInfo pWeaponInfo, bool pCriticalHit)
        {
            if (Text == null)
            {
                return;
            }

            if (pWeaponInfo != null)
            {
                // False for particle-based weapons, so their rapid hits are summed into one number
                // while it is shown; other weapons show each hit apart.
                Text.separateText = pWeaponInfo.WeaponPenetration != WeaponPenetration.ParticleBased;
            }

            // Criticals get their own color, which also keeps them from being summed into plain
            // damage.
            var color = pCriticalHit ? criticalColor : damageColor;
            // Negated so damage shows with a sign: 25 damage becomes "-25", and a stay of 0 means
            // it shows only for the fade time.
            Text.Add(pDamage * -1, color, 0);
        }

        private void OnDamageReceivedFromScene(SceneDamagerType pSceneDamagerType, float pDamage)
        {
            if (Text == null)
            {
                return;
            }

            Text.separateText = pSceneDamagerType != SceneDamagerType.Fire;
            Text.Add(pDamage * -1, damageColor, 0);
        }

        private void OnHealed(float pHealthValue)
        {
            if (Text == null)
            {
                return;
            }

            // Heals are always summed: two heals of 5 while the first is still shown display as
            // "+10".
            Text.separateText = false;
            Text.Add(pHealthValue, healColor, 0);
        }

        private void OnDeath(CharacterStatInteraction character, DeathCause pCause)
        {
            switch (pCause)
            {
                    case DeathCause.KilledByCreature:
                    break;
                    default:
                    return;
            }

            switch (character.characterInfo.ModelType)
            {
                    case ModelType.Mob:
                    var score = character.characterInfo.ScoreForKill;
                    // A score of 1 gives "+1 point" and a score of 3 gives "+3 points"; the text
                    // stays half a second before fading.
                    var correctString = score > 1 ? "points" : "point";
                    Text.Add(string.Format("+{0} {1}", score, correctString), Color.green, 0.5f);
                    break;
            }
        }

        private void OnPerkUsed(PerkInfo perkInfo, GameObject perkObject)
        {
            if (Text == null)
            {
                return;
            }

            if (creatureStats.characterInfo.ModelType != ModelType.Player)
            {
                return;
            }

            Text.separateText = true;
            var message = string.Empty;
            var color = Color.white;

            switch (perkInfo.PerkEffectType)
            {
                    case PerkEffectType.Skull:
                    var effect = perkInfo.PerkEffectValue;
                    // PerkEffectValue is a float: 1 gives "+1 skull", and 2 gives "+2 skulls".
                    message = string.Format("+{0} {1}", effect, effect > 1f ? "skulls" : "skull");
                    color = Color.cyan;
                    break;
                    default:
                    return;
            }

            // A separate pooled entry is pinned at the player's current world position, so the
            // skull text stays put; disabling it right away returns it to the pool once it has
            // faded.
            var entry = GetEntry(prefab);
            entry.SetFollowPoint(transform.position);
            entry.Text.Add(message, color, 0);
            entry.Disable(true);
        }
    }
}
