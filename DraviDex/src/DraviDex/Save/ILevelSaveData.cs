/*
 * Stores one level's progress by name: highscore, two bonus flags and an unlock flag.
 */
namespace DraviDex.Save
{
    public interface ILevelSaveData
    {
        string Name { get; set; }

        int Highscore { get; set; }

        bool HealthBonus { get; set; }

        bool PerkBonus { get; set; }

        bool Unlocked { get; set; }
    }
}
