/*
 * Shows active perks on the HUD as a grid of countdown icons plus a floating text line. Awake
 * creates one hidden row per perk in the repository, keyed by perk name, and subscribes to perk
 * use and wear-off events. A use shows the row and links it to the matching perk entry. Update
 * then copies that entry's remaining time into the icon each frame and hides the row at zero, as a
 * wear-off event also does. The grid is repositioned whenever a row is shown or hidden.
 */
using DraviDex.Data;
using System.Collections.Generic;
using UnityEngine;

namespace DraviDex.UI
{
    using BRARIMEX;
    using BRARIMEX.Utils.Extensions;
    using UniBinding;

    public class HUDPerksViewModel : ViewModel
    {
        public GameObject prefab;

        public UIGrid perkGrid;

        public HUDText perkText;

        /// <summary>
        /// Maps each perk name to its row. Names must be unique, since Dictionary.Add throws on a
        /// repeated key.
        /// </summary>
        private readonly Dictionary<string, PerkRunner> mRegistry = new Dictionary<string, PerkRunner>();

        public IPerkRepository PerkRepository { get; set; }

        #region MonoBehaviour

        public override void Awake()
        {
            base.Awake();

            // Each missing reference ends Awake before any rows are built or events subscribed, so
            // the HUD then shows no perks.
            if (this.PerkRepository == null)
            {
                Debug.Log("PerkRepository is not set on: " + this.GetHierarchy());
                return;
            }

            if (this.prefab == null)
            {
                Debug.LogWarning("Prefab is not set on: " + this.GetHierarchy());
                return;
            }

            if (this.perkGrid == null)
            {
                Debug.LogWarning("Perk Grid is not set on: " + this.GetHierarchy());
                return;
            }

            GameObject gridObject = this.perkGrid.gameObject;

            foreach (IPerkData perk in this.PerkRepository)
            {
                PerkRunner runner = new PerkRunner(NGUITools.AddChild(gridObject, this.prefab));
                runner.root.transform.localScale = this.prefab.transform.localScale;
                runner.uiPerk.SpriteName = perk.SpriteName;

                mRegistry.Add(perk.Name, runner);

                // Rows start hidden and appear only when their perk is used.
                NGUITools.SetActive(runner.root, false);
            }

            this.perkGrid.Reposition();

            CharacterPerkManager.OnPerkUsed += OnPerkActivate;
            CharacterPerkManager.OnPerkEffectWearsOff += OnPerkDeactivate;
        }

        #endregion

        private void OnPerkActivate(PerkInfo perkInfo, GameObject pPerkGameObject)
        {
            // The floating text is shown before the row lookup, so it appears even for perks that
            // have no row.
            this.DisplayPerk(perkInfo);

            PerkRunner runner;
            if (!this.mRegistry.TryGetValue(perkInfo.PerkName, out runner)) return;

            // The entry is matched by effect type, not by name. If none matches, the row is still
            // shown, but Update skips it, so it stays visible until the wear-off event.
            PerkEntry perkEntry = CharacterPerkManager.PerkEntries.Find(x => x.PerkInfo.PerkEffectType == perkInfo.PerkEffectType);

            runner.perkEntry = perkEntry;
            NGUITools.SetActive(runner.root, true);

            this.perkGrid.Reposition();
        }

        private void OnPerkDeactivate(PerkInfo perkInfo, GameObject pPerkGameObject)
        {
            PerkRunner runner;
            if (!this.mRegistry.TryGetValue(perkInfo.PerkName, out runner)) return;

            runner.perkEntry = null;
            // Zeroing the time means the next positive value counts as an extension in UIPerk,
            // which restarts its blink and restores full alpha.
            runner.uiPerk.TimeLeft = 0;
            NGUITools.SetActive(runner.root, false);

            this.perkGrid.Reposition();
        }

        public void Update()
        {
            foreach (var entry in this.mRegistry.Values)
            {
                if(!NGUITools.GetActive(entry.root)) continue;

                if (entry.perkEntry == null) continue;

                entry.uiPerk.TimeLeft = entry.perkEntry.TimeLeft;

                // UIPerk clamps TimeLeft at zero, so this fires once the entry's time reaches or
                // passes zero.
                if (entry.uiPerk.TimeLeft <= 0)
                {
                    NGUITools.SetActive(entry.root, false);
                    this.perkGrid.Reposition();
                }
            }
        }

        private void DisplayPerk(PerkInfo perkInfo)
        {
            if (this.perkText == null) return;

            string message = perkInfo.PerkName;
            Color color = Color.white;

            // Heal perks show their value as a green percentage; for example, TowerHeal with value
            // 20 gives "Tower Health +20%". Timed perks show name and duration in magenta. Any
            // other type shows no text.
            switch (perkInfo.PerkEffectType)
            {
                case PerkEffectType.CharacterHeal:
                    message = string.Format("Health +{0}%", perkInfo.PerkEffectValue);
                    color = Color.green;
                    break;
                case PerkEffectType.TowerHeal:
                    message = string.Format("Tower Health +{0}%", perkInfo.PerkEffectValue);
                    color = Color.green;
                    break;
                case PerkEffectType.MovementSpeed:
                case PerkEffectType.AttackSpeed:
                case PerkEffectType.DamageModifier:
                case PerkEffectType.Vampirism:
                case PerkEffectType.SupportFire:
                case PerkEffectType.Invulnerability:
                    message = string.Format("{0} +{1} sec", perkInfo.PerkName, perkInfo.PerkEffectDuration);
                    color = Color.magenta;
                    break;
                default: return;
            }

            this.perkText.Add(message, color, 1f);
        }

        /// <summary>
        /// Bundles a row's root object, its UIPerk component and the perk entry currently driving
        /// its countdown, which is null while the row is idle.
        /// </summary>
        private class PerkRunner
        {
            public readonly UIPerk uiPerk;

            public readonly GameObject root;

            public PerkEntry perkEntry;

            public PerkRunner(GameObject obj)
            {
                this.root = obj;
                this.uiPerk = obj.GetComponent<UIPerk>();
            }
        }
    }
}
