/*
 * Binds one AudioSettings and one GameSettings as constants. Because the fields are static, every
 * module instance and kernel shares those same two objects.
 */
using UNinja;

namespace DraviDex.Modules {
    public class SettingsModule: UNinjaModule {
        private static readonly AudioSettings AudioSettings = new AudioSettings();
        private static readonly GameSettings GameSettings = new GameSettings();

        public override void Load() {
            Bind<IAudioSettings>().ToConstant(AudioSettings);
            Bind<IGameSettings>().ToConstant(GameSettings);
        }

    }

}
