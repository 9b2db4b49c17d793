/*
 * Builds a singleton weapon repository from a table on first resolution. Each row becomes
 * WeaponData through TableSettings.Read and is saved into a new WeaponRepository.
 * PlayerStuffModule takes Katana and Revolver from it as the starting weapons and later unlocks
 * entries by score.
 */
using Ninject;
using Ninject.Activation;
using UNinja;
using BRARIMEX.Data;
using BRARIMEX.Data.Linq;
using DraviDex.Data;

namespace DraviDex.Modules {
    public class WeaponRepositoryModule: UNinjaModule {
        public UTable table;
        public TableSettings settings = new TableSettings();

        public override void Load() {
            Bind<IWeaponRepository>().ToMethod(Create).InSingletonScope();
        }

        private IWeaponRepository Create(IContext context) {
            var weapons = new WeaponRepository();
            var tab = (table.Table ?? table.CreateTable());
            var rows = tab.AsEnumberable(line => settings.Read(line));

            foreach(var weaponData in rows) {
                weapons.Save(weaponData);
            }

            return weapons;
        }

        /// <summary>
        /// Unlike the level and skin tables, the sprite column defaults to SpriteName here, and the
        /// prefab column defaults to PrefabName.
        /// </summary>
        public class TableSettings {
            public string name;
            public string description;
            public string price;
            public string spriteName;
            public string prefabName;
            public string unlockScore;
            public string unlockPrice;
            public string attackRate;

            public TableSettings() {
                name = "Name";
                description = "Description";
                price = "Price";
                spriteName = "SpriteName";
                prefabName = "PrefabName";
                unlockScore = "UnlockScore";
                unlockPrice = "UnlockPrice";
                attackRate = "AttackRate";
            }

            /// <summary>
            /// Price, UnlockScore and UnlockPrice fall back to int.MaxValue and AttackRate to 0f. A
            /// weapon whose UnlockScore takes the fallback stays locked by score for any score
            /// below int.MaxValue.
            /// </summary>
            public IWeaponData Read(Row line) {
                return new WeaponData {
                    Name = (string)line[name],
                    Description = (string)line[description],
                    Price = line[price].As<int>(int.MaxValue),
                    UnlockScore = line[unlockScore].As<int>(int.MaxValue),
                    UnlockPrice = line[unlockPrice].As<int>(int.MaxValue),
                    SpriteName = (string)line[spriteName],
                    PrefabName = (string)line[prefabName],
                    AttackRate = line[attackRate].As<float>(0f),
                };
            }

        }

    }

}
