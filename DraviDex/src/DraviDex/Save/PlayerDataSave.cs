/*
 * Copies player progress between the IHunterDb database resolved from the Ninject kernel and an
 * IPlayerSaveData record. Push fills the record's stats, weapons, skins, levels, achievement
 * progress and received rewards from the repositories. Pull first resets every repository entry to
 * a default, then applies what the record holds. Each repository is handled on its own: a null
 * repository is skipped and leaves the matching record lists untouched, while a present one has
 * its lists cleared and refilled. Pull derives weapon, skin and level lock state from the record's
 * Scores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviDex.Data;
using BRARIMEX.Data;
using DraviDex.Save;
using Ninject;
using UNinja;
using UnityEngine;

namespace DraviDex.Save
{
    public class PlayerDataSave : PlayerSavePart
    {
        #region Methods
        //Constructors
        public PlayerDataSave()
        {
            
        }
        /// <summary>
        /// Returns early, leaving the record unchanged, when the record, the kernel or the database
        /// is missing.
        /// </summary>
        protected override void Push(ref IPlayerSaveData data)
        {
            if (data == null)
            {
                return;
            }

            if (Kernel == null)
            {
                return;
            }

			IHunterDb lPlayerData = Kernel.Get<IHunterDb>();
			if (lPlayerData == null)
			{
				return;
			}
			
			var lPlayerStatRepo = lPlayerData.PlayerStats;
			if (lPlayerStatRepo != null)
			{
				//Push non-null playerstats. This allows us to save a copy of the PlayerStats excluding stale entries.
				var lStats = from mPlayerStat in lPlayerStatRepo
							 where mPlayerStat != null
							 select new StatSaveData
							 {
								 Name = mPlayerStat.Name,
								 Level = mPlayerStat.Level
							 };
				// Clearing before the add means a stat no longer in the repository also drops out
				// of the record.
				data.Stats.Clear();
				foreach (StatSaveData mStat in lStats)
				{
					data.Stats.Add(mStat);
				}
			}

			var lWeaponRepo = lPlayerData.Weapons;
			if (lWeaponRepo != null)
			{
				// Only weapons that are unlocked or purchased are saved, so a weapon with both
				// flags false is left out and Pull gives it its defaults.
				var lWeapons = from mWeapon in lWeaponRepo
							   where (mWeapon.Unlocked || mWeapon.IsPurchased)
			                 	select new WeaponSaveData
								{
									Name = mWeapon.Name,
									Acquired = mWeapon.IsPurchased,
									Unlocked = mWeapon.Unlocked,
								};
				data.Weapons.Clear();
				foreach (var mWeapon in lWeapons)
				{
					data.Weapons.Add(mWeapon);
				}
			}
			
			var lSkinRepo = lPlayerData.Skins;
			if (lSkinRepo != null)
			{
				// Skins are filtered on IsLocked rather than Unlocked, so a skin that its score
				// does not lock is saved even when Unlocked is false.
				var lSkins = from mSkin in lSkinRepo
							 where (!mSkin.IsLocked || mSkin.IsPurchased)
							 select new SkinSaveData
							 {
								Name = mSkin.Name,
								Acquired = mSkin.IsPurchased,
								Unlocked = mSkin.Unlocked,
							 };
				data.Skins.Clear();
				foreach (var mSkin in lSkins)
				{
					data.Skins.Add(mSkin);
				}
			}
			
			var lLevelRepo = lPlayerData.Levels;
			if (lLevelRepo != null)
			{
				// Only levels that are not locked are saved. Pull marks every saved level as not
				// locked, so being listed in the record carries the lock state.
				var lLevels = from mLevel in lLevelRepo
							  where (!mLevel.IsLocked)
							  select new LevelSaveData
							  {
								  Name = mLevel.Name,
								  Highscore = mLevel.Highscore,
								  HealthBonus = mLevel.HealthAwarded,
								  PerkBonus = mLevel.PerkAwarded,
								  Unlocked = mLevel.Unlocked,
							  };
				data.Levels.Clear();
				foreach (var mLevel in lLevels)
				{
					data.Levels.Add(mLevel);
				}
			}

			IAchievementRepository lAchievementRepo = lPlayerData.Achievements;
			if (lAchievementRepo != null)
			{
				// Achievements sharing an ActionGroup key collapse into one entry holding the
				// highest Progress among them; a group at 3 and 10 is saved as one entry with
				// Amount 10.
				IEnumerable<AchievementSaveData> lAchievements = from mAchievement in lAchievementRepo
																 group mAchievement by mAchievement.ActionGroup()
																	 into mGrouping
																	 select new AchievementSaveData
																	 {
																		 Key = mGrouping.Key,
																		 Amount = mGrouping.Max(x => x.Progress)
																	 };
				// Each achievement already received is stored by its name.
				IEnumerable<string> lRewards = from x in lAchievementRepo
											   where x.HasReceived
											   select x.Name;

				data.Rewards.Clear();
				data.Achievements.Clear();
				foreach (var mAchievement in lAchievements)
				{
					data.Achievements.Add(mAchievement);
				}

				foreach (var lReward in lRewards)
				{
					data.Rewards.Add(lReward);
				}
			}
        }

        protected override void Pull(ref IPlayerSaveData data)
        {
            if (data == null)
            {
                return;
            }

            if (Kernel == null)
            {
                return;
            }

			IHunterDb lPlayerData = Kernel.Get<IHunterDb>();
			if (lPlayerData == null)
			{
				return;
			}

            var lPlayerStatRepo = lPlayerData.PlayerStats;
			if (lPlayerStatRepo != null)
			{
				// Stats the record does not list stay at level 0.
				foreach (var lPlayerStat in lPlayerStatRepo)
				{
					lPlayerStat.Level = 0;
				}

				foreach (var mStat in data.Stats)
				{
					IPlayerStatData lPlayerStat;
					if (!lPlayerStatRepo.TryGetValue(mStat.Name, out lPlayerStat))
                    {
                        continue; // Value not in database
                    }

					lPlayerStat.Level = mStat.Level;
				}

			}

            var lWeaponRepo = lPlayerData.Weapons;
			if (lWeaponRepo != null)
			{
				// Items priced 0 or less count as purchased, and the lock follows the record's
				// score. With Scores 500, a weapon with UnlockScore 800 is locked because 500 <
				// 800, and one with UnlockScore 500 is not.
				foreach (var lWeapon in lWeaponRepo)
				{
					lWeapon.IsPurchased = lWeapon.Price <= 0;
					lWeapon.IsLocked = data.Scores < lWeapon.UnlockScore;
					lWeapon.Unlocked = false;
				}
				// A saved weapon overrides only Unlocked and IsPurchased; IsLocked keeps the value
				// derived from score. Names missing from the repository are skipped.
				foreach (var mWeapon in data.Weapons)
				{
					IWeaponData lWeapon;
					if (!lWeaponRepo.TryGetValue(mWeapon.Name, out lWeapon))
                    {
                        continue; // Value not in database
                    }

					lWeapon.Unlocked = mWeapon.Unlocked;
					lWeapon.IsPurchased = mWeapon.Acquired;
				}
			}


			var lSkinRepo = lPlayerData.Skins;
			if (lSkinRepo != null)
			{
				// Same defaults as weapons, applied before the saved skins.
				foreach (var lSkin in lSkinRepo)
				{
					lSkin.IsPurchased = lSkin.Price <= 0;
					lSkin.IsLocked = data.Scores < lSkin.UnlockScore;
					lSkin.Unlocked = false;
				}
				foreach (var mSkin in data.Skins)
				{
					ISkinData lSkin;
					if (!lSkinRepo.TryGetValue(mSkin.Name, out lSkin))
                    {
                        continue; // Value not in database
                    }

					lSkin = lSkinRepo[mSkin.Name];
					lSkin.Unlocked = mSkin.Unlocked;
					lSkin.IsPurchased = mSkin.Acquired;
				}
			}

			var lLevelRepo = lPlayerData.Levels;
			if (lLevelRepo != null)
			{
				// Every level is reset and locked only if the score is below its UnlockScore.
				foreach (var lLevel in lLevelRepo)
				{
					lLevel.IsLocked = data.Scores < lLevel.UnlockScore;
					lLevel.Highscore = 0;
					lLevel.HealthAwarded = false;
					lLevel.PerkAwarded = false;
					lLevel.Unlocked = false;
				}
				foreach (var mLevel in data.Levels)
				{
					ILevelData lLevel;
					if (!lLevelRepo.TryGetValue(mLevel.Name, out lLevel))
                    {
                        continue; // Value not in database
                    }

					// A saved level is unlocked whatever the score, which mirrors Push saving only
					// levels that are not locked.
					lLevel.IsLocked = false;
					lLevel.Highscore = mLevel.Highscore;
					lLevel.HealthAwarded = mLevel.HealthBonus;
					lLevel.PerkAwarded = mLevel.PerkBonus;
					lLevel.Unlocked = mLevel.Unlocked;
				}
			}

			IAchievementRepository lAchievementRepo = lPlayerData.Achievements;
			if (lAchievementRepo != null)
			{
				// Progress and rewards are reset so that achievements missing from the record end
				// at zero and not received.
				foreach (IAchievementData mAchievement in lAchievementRepo)
				{
					mAchievement.Progress = 0;
					mAchievement.HasReceived = false;
				}
				// Matches each saved entry to every achievement with the same ActionGroup, so the
				// whole group gets the saved Amount; the group saved as 10 restores both
				// achievements, including the one that was at 3, to 10.
				var lAchievements = from mSave in data.Achievements
									join mAchievement in lAchievementRepo
										on mSave.Key equals mAchievement.ActionGroup()
									select new { mSave.Amount, mAchievement };
				foreach (var lAchievementJoin in lAchievements)
				{
					lAchievementJoin.mAchievement.Progress = lAchievementJoin.Amount;
				}
				foreach (IAchievementData lAchievement in lAchievementRepo)
				{
					IAchievementData mAchievementData = lAchievement;
					// Reward names are compared with achievement names ignoring case under the
					// invariant culture.
					lAchievement.HasReceived = data.Rewards.Any(x => string.Equals(x, mAchievementData.Name, StringComparison.InvariantCultureIgnoreCase));
				}
			}

		}
		#endregion
    }
}
