/*
 * Keeps music volume, effect volume and auto-aim in sync across bound UI properties, PlayerPrefs
 * storage, and the IAudioSettings and IGameSettings services from UKernel.Locator. The handlers
 * registered in Setup write changes to the bound properties into PlayerPrefs and push them to the
 * services. The service setters subscribe the other way and copy service changes back into the
 * bound properties. Start fetches the services and then loads the stored values, which travel out
 * through the same handlers.
 */
namespace DraviDex.UI
{
    using System.Reactive.Disposables;
    using Ninject;
    using UnityEngine;
    using UniBinding;
    using UNinja;
    using BRARIMEX.Reactive.Extensions;
    using BRARIMEX.Reactive;

    public class SettingsViewModel : ViewModel
    {
        #region Constants

        /// <summary>
        /// PlayerPrefs has no bool type, so AutoAim is stored as an int using these two values.
        /// </summary>
        private const int True = 1;
        private const int False = 0;
       
        private const string MusicVolumeKey = "BraraRen.DraviDex.MusicVolume";
        private const string EffectVolumeKey = "BraraRen.DraviDex.EffectVolume";
        private const string AutoAimKey = "BraraRen.DraviDex.AutoAim";

        #endregion
        #region Private Members

        private readonly PropertyBind<float> mMusicVolume;
        private readonly PropertyBind<float> mEffectVolume;
        private readonly PropertyBind<bool> mAutoAim;
        private IAudioSettings _audioSettings;
        private IGameSettings _gameSettings;
        private CompositeDisposable _audioSettingsHandle;
        private CompositeDisposable _gameSettingsHandle;

        #endregion

        public SettingsViewModel()
        {
            _audioSettingsHandle = new CompositeDisposable();
            _gameSettingsHandle = new CompositeDisposable();

            Bind(ref mMusicVolume, ReactiveTools.PropertyName(() => MusicVolume), 1.0f);
            Bind(ref mEffectVolume, ReactiveTools.PropertyName(() => EffectVolume), 1.0f);
            Bind(ref mAutoAim, ReactiveTools.PropertyName(() => AutoAim), true);
        }
        #region Static


        protected static float MusicVolumePrefs
        {
            get
            {
                // With no stored value the default is full volume, 1.0; AutoAimPrefs likewise
                // defaults to on.
                return PlayerPrefs.GetFloat(MusicVolumeKey, 1.0f);
            }

            set
            {
                PlayerPrefs.SetFloat(MusicVolumeKey, value);
            }
        }

        protected static float EffectVolumePrefs
        {
            get
            {
                return PlayerPrefs.GetFloat(EffectVolumeKey, 1.0f);
            }

            set
            {
                PlayerPrefs.SetFloat(EffectVolumeKey, value);
            }
        }

        protected static bool AutoAimPrefs
        {
            get
            {
                // Any stored int other than 1 reads as false.
                return PlayerPrefs.GetInt(AutoAimKey, True) == True;
            }

            set
            {
                PlayerPrefs.SetInt(AutoAimKey, value ? True : False);
            }
        }

        #endregion
        #region Properties

        public IAudioSettings AudioSettings
        {
            get
            {
                return _audioSettings;
            }

            set
            {
                _audioSettings = value;
                // The old subscriptions are disposed before the null check, so setting null
                // detaches this view model from the previous service; the disposed handle stays
                // until a later non-null assignment replaces it.
                _audioSettingsHandle.Dispose();

                if (value == null)
                {
                    return;
                }

                // Music changes are copied straight in, while effect changes go through
                // OnEffectVOlumeChanged, which also updates NGUITools.soundVolume.
                _audioSettingsHandle = new CompositeDisposable(
                    value.OnPropertyChanged(x => x.MusicVolume, x => MusicVolume = x.MusicVolume),
                    value.OnPropertyChanged(x => x.EffectVolume, OnEffectVOlumeChanged));
            }
        }

        public IGameSettings GameSettings
        {
            get
            {
                return _gameSettings;
            }

            set
            {
                _gameSettings = value;
                _gameSettingsHandle.Dispose();

                if(value == null)
                {
                    return;
                }

                _gameSettingsHandle = new CompositeDisposable(
                    value.OnPropertyChanged(x => x.AutoAim, x => AutoAim = x.AutoAim));
            }
        }

        public float MusicVolume
        {
            get
            {
                return mMusicVolume;
            }
            set
            {
                mMusicVolume.Set(value);
            }
        }

        public float EffectVolume
        {
            get
            {
                return mEffectVolume;
            }
            set
            {
                mEffectVolume.Set(value);
            }
        }

        public bool AutoAim
        {
            get
            {
                return mAutoAim;
            }
            set
            {
                mAutoAim.Set(value);
            }
        }

        #endregion

        protected override void Setup()
        {
            base.Setup();

            // Each handler writes the value to PlayerPrefs before touching the service, so the
            // value is still saved when no service is attached.
            this.OnPropertyChanged(x => x.MusicVolume, x =>
            {
                MusicVolumePrefs = x.MusicVolume;

                if (x.AudioSettings != null)
                {
                    x.AudioSettings.MusicVolume = x.MusicVolume;
                }
            });

            this.OnPropertyChanged(x => x.EffectVolume, x =>
            {
                EffectVolumePrefs = x.EffectVolume;

                if (x.AudioSettings != null)
                {
                    x.AudioSettings.EffectVolume = x.EffectVolume;
                }
            });

            this.OnPropertyChanged(x => x.AutoAim, x =>
            {
                AutoAimPrefs = x.AutoAim;

                if(x.GameSettings != null)
                {
                    x.GameSettings.AutoAim = x.AutoAim;
                }
            });
        }

        public override void Start()
        {
            base.Start();

            // The services are assigned before the stored values are loaded, so the Setup handlers
            // find them attached and pass the loaded values on.
            AudioSettings = UKernel.Locator.Get<IAudioSettings>();
            GameSettings = UKernel.Locator.Get<IGameSettings>();

            MusicVolume = MusicVolumePrefs;
            // NGUITools.soundVolume receives the stored value itself, not a read-back of
            // EffectVolume.
            NGUITools.soundVolume = EffectVolume = EffectVolumePrefs;
            AutoAim = AutoAimPrefs;
        }

        public void Update()
        {
        }

        #region Private Event Handles

        private void OnEffectVOlumeChanged(IAudioSettings audioSettings)
        {
            // Keeps the UI sound volume equal to the service's effect volume whenever the service
            // changes it.
            EffectVolume = audioSettings.EffectVolume;
            NGUITools.soundVolume = audioSettings.EffectVolume;            
        }

        #endregion
    }
}
