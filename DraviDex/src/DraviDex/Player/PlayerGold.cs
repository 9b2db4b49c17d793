/*
 * A payment account whose balance starts as a Gold amount of the given credits.
 */
using BRARIMEX.Payments;
using BRARIMEX.Reactive;
using BRARIMEX.Reactive.Extensions;

namespace DraviDex.Player
{
    public class PlayerGold : PaymentAccount
    {
        public PlayerGold(int credits) : base(new Finances.Gold(credits))
        {
        }
    }
}
