/*
 * Weapon record whose purchase and lock flags are reactive fields bound to their properties, while
 * its other values are plain auto-properties.
 */
using System.Reactive.Linq;
using System.ComponentModel;
using RxLinq = System.Reactive.Linq.Observable;

using BRARIMEX.Reactive;
namespace DraviDex.Data
{
    public class WeaponData : ReactiveObject, IWeaponData, INotifyPropertyChanged
    {
        readonly ReactiveField<bool> mIsPurchased;
        readonly ReactiveField<bool> mIsLocked;
        readonly ReactiveField<bool> mUnlocked;
				
		/// <summary>
		/// New weapons start not purchased, locked and not unlocked.
		/// </summary>
		public WeaponData()
		{
			mIsPurchased	= Bind(() => IsPurchased, false);
			mIsLocked = Bind(() => IsLocked, true);
			mUnlocked = Bind(() => Unlocked, false);
		}
		
		public string Name { get; set; }
        public int Price { get; set; }
        public int UnlockScore { get; set; }
        public int UnlockPrice { get; set; }
        public string SpriteName { get; set; }
        public string PrefabName { get; set; }
        public bool IsPurchased
        {
            get { return mIsPurchased; }
            set { mIsPurchased.Set(value); }
        }

        public bool IsLocked
        {
            // Unlocked overrides the lock flag: after Unlocked = true this reads false even while
            // mIsLocked stays true, and setting IsLocked = true does not relock it.
            get { return mIsLocked && !mUnlocked; }
            set { mIsLocked.Set(value); }
        }
        public float AttackRate { get; set; }
		
		public bool Unlocked
		{
			get { return mUnlocked; }
			set { mUnlocked.Set(value); }
		}
	
        public string Description { get; set; }
		
		public override string ToString()
		{
			// Appends the name in brackets to the base text.
			return base.ToString() + string.Format(
				"[{0}]",
				Name
			);
		}
    }
}
