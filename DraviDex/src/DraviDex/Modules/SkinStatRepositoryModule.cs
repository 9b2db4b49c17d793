/*
 * Builds a singleton repository of per-skin stat values from a table on first resolution. Each row
 * links a skin name to a stat name with a float value and is saved into a new SkinStatRepository.
 * This repository is bound separately and is not among those HunterDbModule collects.
 */
using Ninject;
using Ninject.Activation;
using DraviDex.Data;
using BRARIMEX.Data;
using BRARIMEX.Data.Linq;
using UNinja;

namespace DraviDex.Modules {
    public class SkinStatRepositoryModule: UNinjaModule {
        public UTable table;
        public TableSettings settings = new TableSettings();

        public override void Load() {
            Bind<ISkinStatRepository>().ToMethod(Create).InSingletonScope();
        }

        private ISkinStatRepository Create( IContext pContext) {
            var skinStatTable = new SkinStatRepository();
            var tab = (table.Table ?? table.CreateTable());
            var rows = tab.AsEnumberable(line => settings.Read(line));

            foreach(var skinStatData in rows) {
                skinStatTable.Save(skinStatData);
            }

            return skinStatTable;
        }

        public class TableSettings {
            public string skinName;
            public string stat;
            public string value;

            public TableSettings() {
                // The skin column's default name contains a space, unlike the other defaults here.
                skinName = "Skin Name";
                stat = "Stat";
                value = "Value";
            }

            /// <summary>
            /// Value is given 0 as its fallback.
            /// </summary>
            public ISkinStatData Read(Row pRow) {
                return new SkinStatData {
                    SkinName = (string)pRow[skinName],
                    StatName = (string)pRow[stat],
                    Value = pRow[value].As<float>(0),
                };
            }

        }

    }

}
