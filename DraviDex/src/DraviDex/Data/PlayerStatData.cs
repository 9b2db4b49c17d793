/*
 * A player's owned stat: a plain Name and a reactive Level, whose ReactiveField is bound in the
 * constructor.
 */
using BRARIMEX.Reactive;

namespace DraviDex.Data
{
    public class PlayerStatData: ReactiveObject, IPlayerStatData
    {
        private readonly ReactiveField<int> mLevel;

        public PlayerStatData()
        {
            mLevel = Bind(() => Level);
        }

        public string Name { get; set; }
        public int Level { get { return mLevel; } set { mLevel.Set(value); } }
    }
}
