using UNinja;
using Ninject;
using Ninject.Activation;
using DraviDex.Data;

namespace DraviDex.Modules {
    public class PlayerStatRepositoryModule: UNinjaModule {

        public override void Load() {
            Bind<IPlayerStatRepository>().ToMethod(Create).InSingletonScope();
        }

        /// <summary>
        /// Starts every stat from the stat table at level 0, so the stat repository must load
        /// first; a null stat repository yields an empty set.
        /// </summary>
        private IPlayerStatRepository Create(IContext context) {
            var pStats = new PlayerStatRepository();
            var stat = context.Kernel.Get<IStatRepository>();

            if(stat != null) {
                foreach(var s in stat) {
                    pStats.Save(new PlayerStatData() {
                        Name = s.Name,
                        Level = 0,
                    });
                }
            }

            return pStats;
        }

    }

}
