/*
 * Describes one level with change notification.
 */
using System.ComponentModel;


namespace DraviDex.Data
{
    public interface ILevelData : INotifyPropertyChanged
    {
        string Name { get; }

        int Index { get; }

        int RevivePrice { get; }

        string SpriteName { get; }

        string ComixName { get; }

        string SceneName { get; }

        int Stars { get; }

        /// <summary>
        /// Only Highscore, IsLocked, HealthAwarded, PerkAwarded and Unlocked have setters, so
        /// callers can change these and only read the other members.
        /// </summary>
        int Highscore { get; set; }

        bool IsLocked { get; set; }

        bool IsNightmare { get; }

        int HealthCoins { get; }

        int PerkCoins { get; }

        bool HealthAwarded { get; set; }

        bool PerkAwarded { get; set; }

        int UnlockPrice { get; }

        int UnlockScore { get; }

        bool Unlocked { get; set; }
    }
}
