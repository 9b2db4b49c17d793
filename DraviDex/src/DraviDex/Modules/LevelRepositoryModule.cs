/*
 * Builds a singleton level repository from a table on first resolution. Create takes the loaded
 * table or creates one, turns each row into LevelData through TableSettings.Read, and saves every
 * entry into a new LevelRepository.
 */
using Ninject;
using Ninject.Activation;
using BRARIMEX.Data;
using BRARIMEX.Data.Linq;
using UNinja;
using DraviDex.Data;

namespace DraviDex.Modules {
    public class LevelRepositoryModule: UNinjaModule {
        public UTable table;
        public TableSettings settings = new TableSettings();

        public override void Load() {
            Bind<ILevelRepository>().ToMethod(Create).InSingletonScope();
        }

        private ILevelRepository Create(IContext context) {
            var levels = new LevelRepository();
            var tab = (table.Table ?? table.CreateTable());
            var rows = tab.AsEnumberable(line => settings.Read(line));

            foreach (var levelData in rows) {
                levels.Save(levelData);
            }
            return levels;
        }

        /// <summary>
        /// Column names looked up in each row. The constructor fills in the defaults, and changing
        /// a field makes Read look for that column instead.
        /// </summary>
        public class TableSettings {
            public string name;
            public string index;
            public string spriteName;
            public string sceneName;
            public string perfectScore;
            public string revivePrice;
            public string healthBonus;
            public string perkBonus;
            public string comixName;
            public string unlockScore;
            public string unlockPrice;

            public TableSettings() {
                name = "Name";
                index = "Index";
                spriteName = "Sprite";
                sceneName = "Scene";
                perfectScore = "PerfectScore";
                revivePrice = "Revive";
                healthBonus = "HealthCoins";
                perkBonus = "PerkCoins";
                comixName = "Comix";
                unlockScore = "UnlockScore";
                unlockPrice = "UnlockPrice";
            }

            /// <summary>
            /// Numeric cells go through As with the value passed as its fallback. Index,
            /// HealthCoins, PerkCoins, UnlockPrice and UnlockScore get 0, PerfectScore gets
            /// int.MaxValue and RevivePrice gets 99999. A locked level whose UnlockScore is 0
            /// unlocks on the first score change in PlayerStuffModule, because Scores &lt; 0 is
            /// false for any score of zero or more.
            /// </summary>
            public ILevelData Read(Row line) {
                return new LevelData {
                    Name = (string)line[name],
                    Index = line[index].As<int>(0),
                    SpriteName = (string)line[spriteName],
                    SceneName = (string)line[sceneName],
                    PerfectScore = line[perfectScore].As<int>(int.MaxValue),
                    RevivePrice = line[revivePrice].As<int>(99999),
                    HealthCoins = line[healthBonus].As<int>(0),
                    PerkCoins = line[perkBonus].As<int>(0),
                    ComixName = (string)line[comixName],
                    UnlockPrice = line[unlockPrice].As<int>(0),
                    UnlockScore = line[unlockScore].As<int>(0)
                };
            }

        }

    }

}
