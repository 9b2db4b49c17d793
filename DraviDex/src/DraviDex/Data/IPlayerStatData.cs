/*
 * Declares a player stat by name with a settable level and change notification.
 */
using System.ComponentModel;


namespace DraviDex.Data
{
    public interface IPlayerStatData : INotifyPropertyChanged
    {
        string Name { get; }

        int Level { get; set; }
    }
}
