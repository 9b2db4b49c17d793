/*
 * Builds a singleton market repository from a table when IMarketRepository is first resolved.
 * Every row is read into a GoldCoinsData and saved into a new MarketRepository, which later
 * requests reuse.
 */
using Ninject;
using Ninject.Activation;
using BRARIMEX.Data;
using BRARIMEX.Data.Linq;
using UNinja;
using DraviDex.Data;

namespace DraviDex.Modules {
    public class MarketRepositoryModule: UNinjaModule {
        public UTable table;
        public TableSettings settings = new TableSettings();

        public override void Load() {
            Bind<IMarketRepository>().ToMethod(Create).InSingletonScope();
        }

        private IMarketRepository Create(IContext context) {
            var market = new MarketRepository();
            var tab = (table.Table ?? table.CreateTable());
            var rows = tab.AsEnumberable(line => settings.Read(line));

            foreach(var marketData in rows) {
                market.Save(marketData);
            }
            return market;
        }

        public class TableSettings {
            public string name;
            public string price;
            public string goldCoins;

            public TableSettings() {
                name = "Name";
                price = "Price";
                goldCoins = "GoldCoins";
            }

            /// <summary>
            /// Every row becomes a gold-coin offer, whatever its contents. Price is given
            /// float.MaxValue as its fallback and GoldCoins gets 0, so when those fallbacks apply
            /// the offer costs float.MaxValue and grants no coins.
            /// </summary>
            public IMarketData Read(Row line) {
                return new GoldCoinsData {
                    Name = (string)line[name],
                    Price = line[price].As<float>(float.MaxValue),
                    GoldCoins = line[goldCoins].As<int>(0),
                };
            }

        }

    }

}
