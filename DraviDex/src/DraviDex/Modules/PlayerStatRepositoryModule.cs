/*
 * Seeds a singleton player-stat repository from the stat repository. Each stat row yields a
 * PlayerStatData with that name at Level 0, so a stat that appears in several rows, such as one
 * per level, is saved once per row.
 */
using UNinja;
using Ninject;
using Ninject.Activation;
using DraviDex.Data;

namespace DraviDex.Modules {
    public class PlayerStatRepositoryModule: UNinjaModule {

        public override void Load() {
            Bind<IPlayerStatRepository>().ToMethod(Create).InSingletonScope();
        }

        private IPlayerStatRepository Create(IContext context) {
            var playerStats = new PlayerStatRepository();
            var stats = context.Kernel.Get<IStatRepository>();

            if(stats != null) {
                foreach(var stat in stats) {
                    playerStats.Save(new PlayerStatData() {
                        Name = stat.Name,
                        Level = 0,
                    });
                }
            }

            return playerStats;
        }

    }

}
