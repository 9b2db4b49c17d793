/*
 * Holds music and effect volume as reactive fields, both starting at 1.0 and exposed as plain
 * float properties. The constructor creates each field with Bind from its property expression and
 * start value, and the setters route writes through Set.
 */
using System.Linq.Expressions;
using BRARIMEX.Reactive;

namespace DraviDex
{
    public class AudioSettings : ReactiveObject, IAudioSettings
    {
        #region Members

        private readonly ReactiveField<float> mMusicVolume;
        private readonly ReactiveField<float> mEffectVolume;

        #endregion

        #region Constructors

        public AudioSettings()
        {
            mMusicVolume = Bind(() => MusicVolume, 1.0f);
            mEffectVolume = Bind(() => EffectVolume, 1.0f);
        }

        #endregion

        #region Calculated Properties

        public float MusicVolume
        {
            // The getter relies on the field converting implicitly to float; because the field is
            // readonly, every change has to go through Set.
            get { return mMusicVolume; }
            set { mMusicVolume.Set(value); }
        }

        public float EffectVolume
        {
            get { return mEffectVolume; }
            set { mEffectVolume.Set(value); }
        }

        #endregion
    }
}
