/*
 * Drives tutorial hint windows from game events. Closing the "Comix" window resets the counters
 * and enables the component, which opens "Tutorial"; half a second later it opens "Controls".
 * Disabling the component closes "Tutorial" and every window under it. Kills of "Pumpkin"
 * creatures, skull perks and other perks each open one hint at set counts, and a level change or
 * level pre-start disables the component. The event handlers stay attached from Awake and Start
 * until OnDestroy, so counting goes on whether or not the component is enabled.
 */
using System.Collections;
using VALTANIX;
using UnityEngine;

namespace DraviDex
{
    public class TutorialSetup : MonoBehaviour
    {
        private bool mSkullScreen;
        private int mKills;
        private int mPerks;

        public void Awake()
        {
            LevelEvents.OnLevelPreStart += LevelEventsOnOnLevelPreStart;
            LevelOperations.LevelChanging += OnLevelChanging;
            CreatureRegistry.OnCreatureDeath += OnCreatureDeath;
            CharacterPerkManager.OnPerkUsed += OnPerkUsed;
        }

        public void Start()
        {
            UIWindow.GetWindow("Comix").Executed += OnComixWindowExecuted;
        }

        public void OnEnable()
        {
            UIWindow.OpenWindow("Tutorial");
        }

        public void OnDisable()
        {
            var window = UIWindow.GetWindow("Tutorial");

            // Passing true includes inactive windows, and the search also covers the "Tutorial"
            // window itself, so the whole tree is closed.
            foreach (var subWindow in window.GetComponentsInChildren<UIWindow>(true))
            {
                subWindow.CloseWindow();
            }
        }

        public void OnDestroy()
        {
            UIWindow.GetWindow("Comix").Executed -= OnComixWindowExecuted;
            LevelOperations.LevelChanging -= OnLevelChanging;
            CreatureRegistry.OnCreatureDeath -= OnCreatureDeath;
            CharacterPerkManager.OnPerkUsed -= OnPerkUsed;
            LevelEvents.OnLevelPreStart -= LevelEventsOnOnLevelPreStart;
        }

        private void OnComixWindowExecuted(UIWindow window, WindowAction action)
        {
            if (action == WindowAction.CloseWindow)
            {
                // Resetting here makes each pass through the comic replay every hint from the
                // start.
                mKills = mPerks = 0;
                mSkullScreen = false;
                // If the component was disabled, this runs OnEnable and reopens "Tutorial".
                enabled = true;
                StartCoroutine(ControlsWindowCoroutine());
            }
        }

        private IEnumerator ControlsWindowCoroutine()
        {
            // WaitForSeconds counts game time scaled by Time.timeScale.
            yield return new WaitForSeconds(0.5f);
            UIWindow.OpenWindow("Controls");
        }

        private void OnFirtsBlood()
        {
            UIWindow.OpenWindow("Scores");
        }

        private void OnGetSkull()
        {
            UIWindow.OpenWindow("Skulls");
        }

        private void OnGetPerk()
        {
            UIWindow.OpenWindow("Perks");
        }

        private void OnKillRemains()
        {
            UIWindow.OpenWindow("Destroy Other");
        }

        private void OnCreatureDeath(CharacterStatInteraction pChar, DeathCause pCause)
        {
            if (string.Equals(pChar.characterInfo.CharacterName, "Pumpkin", System.StringComparison.OrdinalIgnoreCase))
            {
                // Only the first two Pumpkin kills open a window: count 1 opens "Scores", count 2
                // opens "Destroy Other", and later kills only count.
                switch (++mKills)
                {
                        case 1:
                        OnFirtsBlood();
                        break;
                        case 2:
                        OnKillRemains();
                        break;
                }
            }
        }

        private void OnPerkUsed(PerkInfo perkInfo, GameObject pPerkGameObject)
        {
            switch (perkInfo.PerkEffectType)
            {
                    case PerkEffectType.Skull:
                    // The flag limits the skull hint to one showing per comic pass, however many
                    // skull perks follow.
                    if (!mSkullScreen)
                    {
                        mSkullScreen = true;
                        OnGetSkull();
                    }
                    break;
                    case PerkEffectType.None:
                    break;
                    default:
                    // Only perks that are neither Skull nor None count, and only the second one
                    // opens "Perks"; e.g. a skull perk followed by two others opens it on the
                    // third use overall.
                    if (++mPerks == 2)
                    {
                        OnGetPerk();
                    }
                    break;
            }
        }

        private void OnLevelChanging(object sender, System.EventArgs args)
        {
            enabled = false;
        }

        private void LevelEventsOnOnLevelPreStart(object sender, System.EventArgs eventArgs)
        {
            enabled = false;
        }
    }
}
