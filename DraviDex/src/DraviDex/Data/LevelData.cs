/*
 * Per-level data with reactive lock, highscore, star and award fields, plus the rule that derives
 * a star rating from the level's PerfectScore.
 */
using BRARIMEX.Reactive;

namespace DraviDex.Data
{
    public class LevelData: ReactiveObject, ILevelData
    {
        private const float SecondScore = .6f;
        private const float ThirdScore = .9f;

        private readonly ReactiveField<bool> mIsLocked;
        private readonly ReactiveField<int> mHighscore;
        private readonly ReactiveField<int> mStars;
        private readonly ReactiveField<bool> mHealthAwarded;
        private readonly ReactiveField<bool> mPerkAwarded;
        private readonly ReactiveField<bool> mUnlocked;

        public LevelData()
        {
            // Only mIsLocked is bound with value: true as its starting value, so a new level
            // starts locked. RevivePrice starts at int.MaxValue.
            mIsLocked = Bind(() => IsLocked, value: true);
            mHighscore = Bind(() => Highscore);
            mStars = Bind(() => Stars);
            mHealthAwarded = Bind(() => HealthAwarded);
            mPerkAwarded = Bind(() => PerkAwarded);
            mUnlocked = Bind(() => Unlocked);
            RevivePrice = int.MaxValue;
        }

        public string Name { get; set; }
        public int Index { get; set; }
        public int RevivePrice { get; set; }
        public string SpriteName { get; set; }
        public string ComixName { get; set; }
        public string SceneName { get; set; }

        public int Stars
        {
            get { return mStars; }
            private set  { mStars.Set(value); }
        }

        public int PerfectScore { get; set; }
        public int Highscore
        {
            get { return mHighscore; }
            set
            {
                // Stars are recomputed only when Set reports true. Stars has a private setter that
                // is used only through this path.
                if (mHighscore.Set(value)) UpdateStars();
            }
        }
        
        public bool IsLocked
        {
            // A level reads as locked only while mIsLocked is true and Unlocked is false. Setting
            // Unlocked to true opens it whatever IsLocked was set to.
            get { return mIsLocked && !mUnlocked; }
            set { mIsLocked.Set(value); }
        }
        
        public bool IsNightmare
        {
            // Case-sensitive suffix check on Name, which must be set.
            get { return Name.EndsWith("Nightmare"); }
        }

        public int HealthCoins { get; set; }
        public int PerkCoins { get; set; }
        
        public bool HealthAwarded
        {
            get { return mHealthAwarded; }
            set { mHealthAwarded.Set(value); }
        }
        
        public bool PerkAwarded
        {
            get { return mPerkAwarded; }
            set { mPerkAwarded.Set(value); }
        }

        public int UnlockPrice { get; set; }
        public int UnlockScore { get; set; }
        
        public bool Unlocked
        {
            get { return mUnlocked; }
            set { mUnlocked.Set(value); }
        }

        public int CalculateStars(int scores)
        {

            // With a PerfectScore of 1000, a score of 900 or more gives 3 stars, 600 to 899 gives
            // 2, 1 to 599 gives 1, and 0 or less gives 0. A PerfectScore of 0 makes every score of
            // 0 or more worth 3.
            if (scores >= PerfectScore * ThirdScore)
                return 3;

            if (scores >= PerfectScore * SecondScore)
                return 2;

            return scores > 0 ? 1 : 0;
        }

        private void UpdateStars()
        {
            Stars = CalculateStars(Highscore);
        }
    }
}
