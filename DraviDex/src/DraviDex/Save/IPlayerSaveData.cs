/*
 * Holds all of a player's saved progress: coins, scores and flags, plus lists of weapons, skins,
 * levels, stats, achievements and rewards.
 */
using System.Collections.Generic;


namespace DraviDex.Save
{
    public interface IPlayerSaveData
    {
        int Coins { get; set; }

        int Scores { get; set; }

        bool BoostPack { get; set; }

        bool AdBlock { get; set; }

        /// <summary>
        /// Equipment and every list are get-only, so callers edit the lists in place instead of
        /// replacing them.
        /// </summary>
        IEquipmentSaveData Equipment { get; }

        IList<IWeaponSaveData> Weapons { get; }

        IList<ISkinSaveData> Skins { get; }

        IList<ILevelSaveData> Levels { get; }

        IList<IStatSaveData> Stats { get; }

        IList<IAchievementSaveData> Achievements { get; }

        IList<string> Rewards { get; }
    }
}
