/*
 * Skin catalog entry. Its name, price, sprite, model, purchase state and lock state are reactive
 * fields, while the descriptions and unlock requirements are plain properties. Two skins count as
 * equal when their names match.
 */
using System;
using BRARIMEX.Reactive;

namespace DraviDex.Data
{
    public class SkinData: ReactiveObject, ISkinData
    {
        private readonly ReactiveField<string> mName;
        private readonly ReactiveField<int> mPrice;
        private readonly ReactiveField<string> mSpriteName;
        private readonly ReactiveField<string> mModelName;
        private readonly ReactiveField<bool> mIsPurchased;
        private readonly ReactiveField<bool> mIsLocked;
        private readonly ReactiveField<bool> mUnlocked;

        public SkinData()
        {
            mName = Bind(() => Name);
            mPrice = Bind(() => Price);
            mSpriteName = Bind(() => SpriteName);
            mModelName = Bind(() => ModelName);
            mIsPurchased = Bind(() => IsPurchased);
            // Only mIsLocked is bound with value: true, so a new skin starts locked.
            mIsLocked = Bind(() => IsLocked, value: true);
            mUnlocked = Bind(() => Unlocked);
        }

        public string Name { get { return mName; } set { mName.Set(value); } }
        
        public string SpriteName { get { return mSpriteName; } set { mSpriteName.Set(value); } }
       
        public string ModelName { get { return mModelName; } set { mModelName.Set(value); } }
        
        public string Description { get; set; }
        
        public bool IsPurchased { get { return mIsPurchased; } set { mIsPurchased.Set(value); } }
        
        public bool IsLocked
        {
            // Reads as locked only while mIsLocked is true and Unlocked is false; setting Unlocked
            // to true overrides it.
            get { return mIsLocked && !mUnlocked; }
            set { mIsLocked.Set(value); }
        }

        public int UnlockPrice { get; set; }
        public int UnlockScore { get; set; }
        
        public bool Unlocked
        {
            get { return mUnlocked; }
            set { mUnlocked.Set(value); }
        }
        
        public string EffectDescription { get; set; }       
        
        public int Price { get { return mPrice; } set { mPrice.Set(value); } }

        public override bool Equals(object obj)
        {
            var other = obj as SkinData;
            // Compares Name under the invariant culture, so two instances with the same name but
            // different prices still count as equal.
            return other != null && string.Equals(other.Name, Name, StringComparison.InvariantCulture);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, since both use only Name; a null Name throws here.
            return Name.GetHashCode();
        }
    }
}
