/*
 * Registers a singleton perk repository built from a table. On first resolution, Create reads
 * every row through TableSettings.Read and saves each resulting PerkData into a new
 * PerkRepository. Later resolutions reuse that filled repository, so changes to the table after it
 * is built are not seen.
 */
using Ninject;
using Ninject.Activation;
using BRARIMEX.Data;
using BRARIMEX.Data.Linq;
using UNinja;

namespace DraviDex.Data {
    public class PerkRepositoryModule: UNinjaModule {
        public UTable table;
        public TableSettings settings = new TableSettings();

        public override void Load() {
            Bind<IPerkRepository>().ToMethod(Create).InSingletonScope();
        }

        private IPerkRepository Create(IContext context) {
            var perks = new PerkRepository();
            // Falls back to CreateTable only when Table is null.
            var tab = (table.Table ?? table.CreateTable());
            var rows = tab.AsEnumberable(line => settings.Read(line) );

            foreach (var perkData in rows) {
                perks.Save(perkData);
            }
            return perks;
        }

        public class TableSettings {
            public string name;
            public string spriteName;

            public TableSettings() {
                name = "Name";
                spriteName = "Sprite";
            }

            public IPerkData Read(Row line) {
                return new PerkData {
                    Name = (string)line[name],
                    SpriteName = (string)line[spriteName]
                };
            }

        }

    }

}
