/*
 * Supplies a singleton HudData whose integer Balance mirrors the player account. Create resolves
 * IPlayerStuff and copies the current balance. It then subscribes to Balance changes, so every
 * later change is converted and written into the same HudData instance.
 */
using System;
using UNinja;
using Ninject;
using Ninject.Activation;
using DraviDex.Data;
using DraviDex.Player;
using BRARIMEX.Payments;
using BRARIMEX.Reactive.Extensions;

namespace DraviDex.Modules {
    public class HudDataModule: UNinjaModule {
        public override void Load() {
            Bind<HudData>().ToMethod(Create).InSingletonScope();
        }

        private HudData Create(IContext context) {
            var playerStuff = context.Kernel.Get<IPlayerStuff>();
            var account = playerStuff.Account;
            var data = new HudData() { Balance = Convert.ToInt32(account.Balance) };

            account.OnPropertyChanged(x => x.Balance, acc => {
                data.Balance = Convert.ToInt32(acc.Balance);
            });

            return data;
        }

    }

}
