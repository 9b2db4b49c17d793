/*
 * Holds music and effect volumes as floats, with change notification.
 */
using System.ComponentModel;


namespace DraviDex
{
    public interface IAudioSettings : INotifyPropertyChanged
    {
        float MusicVolume { get; set; }

        float EffectVolume { get; set; }
    }
}
