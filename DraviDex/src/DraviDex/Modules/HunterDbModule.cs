/*
 * Binds a singleton IHunterDb that bundles eight game repositories into one object. Create
 * resolves each repository from the kernel, which runs that repository's own factory on first use,
 * and stores the references on a new HunterDb. Later requests return that same instance.
 */
using UNinja;
using BRARIMEX.Data;
using Ninject;
using Ninject.Activation;
using DraviDex.Data;

namespace DraviDex.Modules {
    public class HunterDbModule: UNinjaModule {
        public override void Load() {
            Bind<IHunterDb>().ToMethod(Create).InSingletonScope();
        }

        private static IHunterDb Create(IContext context) {
            // Ninject's Get throws when an interface has no binding, so every module providing
            // these repositories has to be loaded.
            var weapons = context.Kernel.Get<IWeaponRepository>();
            var stats = context.Kernel.Get<IStatRepository>();
            var playerStats = context.Kernel.Get<IPlayerStatRepository>();
            var levels = context.Kernel.Get<ILevelRepository>();
            var skins = context.Kernel.Get<ISkinRepository>();
            var perks = context.Kernel.Get<IPerkRepository>();
            var market = context.Kernel.Get<IMarketRepository>();
            var achievements = context.Kernel.Get<IAchievementRepository>();

            var db = new HunterDb() {
                Weapons = weapons,
                Stats = stats,
                PlayerStats = playerStats,
                Levels = levels,
                Skins = skins,
                Perks = perks,
                Market = market,
                Achievements = achievements
            };

            return db;
        }

    }

}
