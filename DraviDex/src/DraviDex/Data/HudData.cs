/*
 * Holds the values the HUD shows: player and tower health with their maxima, balance, score and
 * skulls. Each value is backed by a ReactiveField from the ReactiveObject base.
 */
using BRARIMEX.Reactive;

namespace DraviDex.Data
{
    public class HudData: ReactiveObject
    {
        private readonly ReactiveField<int> mPlayerHealth;
        private readonly ReactiveField<int> mPlayerMaxHealth;
        private readonly ReactiveField<int> mTowerHealth;
        private readonly ReactiveField<int> mTowerMaxHealth;
        private readonly ReactiveField<int> mBalance;
        private readonly ReactiveField<int> mScore;
        private readonly ReactiveField<int> mSkull;

        public HudData()
        {
            // Bind is called once per property in the constructor because the fields are readonly.
            // Each call is given an expression naming the property it backs.
            mPlayerHealth = Bind(() => PlayerHealth);
            mPlayerMaxHealth = Bind(() => PlayerMaxHealth);
            mTowerHealth = Bind(() => TowerHealth);
            mTowerMaxHealth = Bind(() => TowerMaxHealth);
            mBalance = Bind(() => Balance);
            mScore = Bind(() => Score);
            mSkull = Bind(() => Skull);
        }

        public int PlayerHealth
        {
            // The getter relies on the field converting to int. Every setter goes through Set
            // rather than replacing the field.
            get { return mPlayerHealth; }
            set { mPlayerHealth.Set(value); }
        }

        public int PlayerMaxHealth
        {
            get { return mPlayerMaxHealth; }
            set { mPlayerMaxHealth.Set(value); }
        }

        public int TowerHealth
        {
            get { return mTowerHealth; }
            set { mTowerHealth.Set(value); }
        }

        public int TowerMaxHealth
        {
            get { return mTowerMaxHealth; }
            set { mTowerMaxHealth.Set(value); }
        }

        public int Balance
        {
            get { return mBalance; }
            set { mBalance.Set(value); }
        }

        public int Skull
        {
            get { return mSkull; }
            set { mSkull.Set(value); }
        }

        public int Score
        {
            get { return mScore; }
            set { mScore.Set(value); }
        }
    }
}
