/*
 * Opens the ReviveWindow when the player dies and closes it on respawn, through static handlers.
 */
using VALTANIX;
using UnityEngine;

namespace DraviDex.UI
{
    public class ReviveWindow : UIDialogWindow
    {
        static ReviveWindow()
        {
            // A static constructor runs once, before the type is first used, so these
            // subscriptions are made a single time.
            GameEvents.OnPlayerDeath += OnPlayerDeath;
            GameEvents.OnPlayerRespawn += OnPlayerRespawn;
        }

        private static void OnPlayerDeath(CharacterStatInteraction pCharacterStatInteraction)
        {
            OpenWindow<ReviveWindow>();
        }

        private static void OnPlayerRespawn(CharacterStatInteraction pCharacterStatInteraction)
        {
            CloseWindow<ReviveWindow>();
        }

        protected override void OnConfirm()
        {
        }
    }
}
