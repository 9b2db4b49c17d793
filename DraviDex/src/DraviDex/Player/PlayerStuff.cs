/*
 * Holds the player's boost pack flag, score and ad-block flag as reactive fields initialised to
 * false, 0 and false. Account and Equipment are plain auto-properties with no change tracking.
 */
using BRARIMEX.Payments;
using BRARIMEX.Reactive;
using BRARIMEX.Reactive.Extensions;

namespace DraviDex.Player
{
    public class PlayerStuff : ReactiveObject, IPlayerStuff
    {
        readonly ReactiveField<bool> mHasBoostPack;
        readonly ReactiveField<bool> mAdblock;
        readonly ReactiveField<int> mScores;

        public PlayerStuff()
        {
            mHasBoostPack = Bind(() => HasBoostPack, false);
            mScores = Bind(() => Scores, 0);
            mAdblock = Bind(() => Adblock, false);
        }

        public IPaymentAccount Account { get; set; }

        public IPlayerEquipment Equipment { get; set; }

        public bool HasBoostPack
        {
            // Returning the field as bool relies on an implicit conversion from
            // ReactiveField<bool> to its value; the same applies to Scores and Adblock.
            get { return mHasBoostPack; }
            set { mHasBoostPack.Set(value); }
        }

        public int Scores
        {
            get { return mScores; }
            set { mScores.Set(value); }
        }

        public bool Adblock
        {
            get { return mAdblock; }
            set { mAdblock.Set(value); }
        }
    }
}
