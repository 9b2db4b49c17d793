/*
 * Describes a weapon with price, unlock rules, visuals and attack rate, and raises change
 * notifications.
 */
using System.ComponentModel;


namespace DraviDex.Data
{
    public interface IWeaponData : INotifyPropertyChanged
    {
        string Name { get; }

        int Price { get; }

        int UnlockScore { get; }

        int UnlockPrice { get; }

        string SpriteName { get; }

        string PrefabName { get; }

        string Description { get; }

        /// <summary>
        /// IsPurchased, IsLocked and Unlocked have setters; the rest, including the float
        /// AttackRate, are get-only.
        /// </summary>
        bool IsPurchased { get; set; }

        bool IsLocked { get; set; }

        float AttackRate { get; }

        bool Unlocked { get; set; }
    }
}
