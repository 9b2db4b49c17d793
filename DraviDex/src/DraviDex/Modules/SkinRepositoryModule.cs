/*
 * Builds a singleton skin repository from a table when ISkinRepository is first resolved. Each row
 * is read into SkinData through TableSettings.Read and saved into a new SkinRepository.
 * PlayerStuffModule then takes the skin named Hunter from it as the starting skin.
 */
using Ninject.Activation;
using UNinja;
using BRARIMEX.Data;
using BRARIMEX.Data.Linq;
using DraviDex.Data;

namespace DraviDex.Modules {
    public class SkinRepositoryModule: UNinjaModule {
        public UTable table;
        public TableSettings settings = new TableSettings();

        public override void Load() {
            Bind<ISkinRepository>().ToMethod(Create).InSingletonScope();
        }

        private ISkinRepository Create(IContext context) {
            var skins = new SkinRepository();
            var tab = (table.Table ?? table.CreateTable());
            var rows = tab.AsEnumberable(line => settings.Read(line));

            foreach(var skinData in rows) {
                skins.Save(skinData);
            }
            return skins;
        }

        /// <summary>
        /// The constructor supplies default column names, and Read looks up whatever each field
        /// holds.
        /// </summary>
        public class TableSettings {
            public string name;
            public string price;
            public string spriteName;
            public string modelName;
            public string description;
            public string effectDescription;
            public string unlockPrice;
            public string unlockScore;

            public TableSettings() {
                name = "Name";
                price = "Price";
                spriteName = "Sprite";
                modelName = "Model";
                description = "Description";
                unlockPrice = "UnlockPrice";
                unlockScore = "UnlockScore";
                effectDescription = "Effect";
            }

            /// <summary>
            /// Price falls back to 0, while UnlockPrice and UnlockScore fall back to int.MaxValue.
            /// A skin whose UnlockScore takes that fallback stays locked by score in
            /// PlayerStuffModule for any score below int.MaxValue. Text cells are cast directly to
            /// string.
            /// </summary>
            public ISkinData Read(Row line) {
                return new SkinData {
                    Name = (string)line[name],
                    Price = line[price].As<int>(0),
                    SpriteName = (string)line[spriteName],
                    ModelName = (string)line[modelName],
                    Description = (string)line[description],
                    UnlockPrice = line[unlockPrice].As<int>(int.MaxValue),
                    UnlockScore = line[unlockScore] .As<int>(int.MaxValue),
                    EffectDescription = (string)line[effectDescription]
                };
            }

        }

    }

}
