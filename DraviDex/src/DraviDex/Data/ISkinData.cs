/*
 * Describes a skin with price, visuals, description and unlock rules, and raises change
 * notifications.
 */
using System.ComponentModel;


namespace DraviDex.Data
{
    public interface ISkinData : INotifyPropertyChanged
    {
        string Name { get; }

        int Price { get; }

        string SpriteName { get; }

        string ModelName { get; }

        string Description { get; }

        /// <summary>
        /// IsPurchased, IsLocked and Unlocked are the only settable members; the price is an int,
        /// while IMarketData uses a float.
        /// </summary>
        bool IsPurchased { get; set; }

        bool IsLocked { get; set; }

        int UnlockPrice { get; }

        int UnlockScore { get; }

        bool Unlocked { get; set; }

        string EffectDescription { get; }
    }
}
