/*
 * Groups the game's data repositories and resolves a stat's table entry for the player's current
 * level and for the next level.
 */
using System;
using System.Linq;
using BRARIMEX.Data;

namespace DraviDex.Data
{
    public static class StatDataExtensions
    {
        /// <summary>
        /// Returns null for null input; otherwise it returns a new PlayerStatData with only Name
        /// and Level copied.
        /// </summary>
        public static IPlayerStatData ToPlayerStat(this IStatData statData)
        {
            if (statData == null)
                return null;

            return new PlayerStatData
            {
                Name = statData.Name,
                Level = statData.Level
            };
        }
    }

    public class HunterDb: IHunterDb
    {
        public IWeaponRepository Weapons { get; set; }
        public IStatRepository Stats { get; set; }
        public IPlayerStatRepository PlayerStats { get; set; }
        public ILevelRepository Levels { get; set; }
        public ISkinRepository Skins { get; set; }
        public IPerkRepository Perks { get; set; }
        public IMarketRepository Market { get; set; }
        public IAchievementRepository Achievements { get; set; }

        public IStatData GetPlayerStatData(string statName)
        {
            var playerStat = PlayerStats[statName];
            return GetStatData(playerStat.Name, playerStat.Level);
        }
        
        public IStatData GetNextUpgrade(string statName)
        {
            var playerStat = PlayerStats[statName];
            // A player at level 2 of a stat gets the level 3 entry. Past the last level defined in
            // Stats, this returns null.
            return GetStatData(playerStat.Name, playerStat.Level + 1);
        }

        private IStatData GetStatData(string statName, int statLevel)
        {
            // Matches the name ignoring case under the invariant culture and the level exactly.
            // The first match wins, or null is returned when there is none.
            var statDatas = Stats.Where(mStat => string.Equals(mStat.Name, statName, StringComparison.InvariantCultureIgnoreCase) && mStat.Level == statLevel);
            return statDatas.FirstOrDefault();
        }
    }
}
