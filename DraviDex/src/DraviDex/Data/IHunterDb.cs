/*
 * Gathers the game's data repositories behind one access point. It also offers two lookups by stat
 * name: the player's current stat data and the next upgrade. Both lookups return IStatData.
 */
namespace DraviDex.Data
{
    public interface IHunterDb
    {
        IWeaponRepository Weapons { get; }

        IStatRepository Stats { get; }

        IPlayerStatRepository PlayerStats { get; }

        ILevelRepository Levels { get; }

        ISkinRepository Skins { get; }

        IPerkRepository Perks { get; }

        IMarketRepository Market { get; }

        IAchievementRepository Achievements { get; }

        IStatData GetPlayerStatData(string statName);

        IStatData GetNextUpgrade(string statName);
    }
}
