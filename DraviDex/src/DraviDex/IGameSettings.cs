/*
 * Holds an auto-aim toggle with change notification.
 */
using System.ComponentModel;


namespace DraviDex
{
    public interface IGameSettings : INotifyPropertyChanged
    {
        bool AutoAim { get; set; }
    }
}
