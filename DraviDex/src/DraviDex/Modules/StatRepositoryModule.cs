/*
 * Builds a singleton stat repository from a table when IStatRepository is first resolved, reading
 * every row into StatData and saving it into a new StatRepository. PlayerStatRepositoryModule
 * later enumerates this repository to seed player stats by name.
 */
using Ninject;
using UNinja;
using Ninject.Activation;
using DraviDex.Data;
using BRARIMEX.Data;
using BRARIMEX.Data.Linq;

namespace DraviDex.Modules {
    public class StatRepositoryModule: UNinjaModule {
        public UTable table;
        public TableSettings settings = new TableSettings();

        public override void Load() {
            Bind<IStatRepository>().ToMethod(Create).InSingletonScope();
        }

        private IStatRepository Create(IContext context) {
            var stats = new StatRepository();

            var tab = (table.Table ?? table.CreateTable());

            var rows = tab.AsEnumberable(line => settings.Read(line));

            foreach (var stat in rows) {
                stats.Save(stat);
            }

            return stats;
        }

        public class TableSettings {
            public string name;
            public string level;
            public string price;
            public string statType;
            public string statValue;
            public string description;

            public TableSettings() {
                name = "Name";
                level = "Level";
                price = "Price";
                statType = "StatType";
                statValue = "StatValue";
                description = "Description";
            }

            /// <summary>
            /// StatType goes through Enum.Parse, which is case-sensitive and throws on a name that
            /// matches no StatType member or on an empty or null cell. Such a throw escapes Create,
            /// and the repository is not built. Level and Value fall back to 0 and Price to
            /// int.MaxValue.
            /// </summary>
            public IStatData Read(Row line) {
                return new StatData {
                    Name = (string)line[name],
                    Level = line[level].As<int>(0),
                    Price = line[price].As<int>(int.MaxValue),
                    Value = line[statValue].As<float>(0),
                    StatType = (StatType)System.Enum.Parse(typeof(StatType), (string)line[statType]),
                    Description = (string)line[description]
                };
            }

        }

    }

}
