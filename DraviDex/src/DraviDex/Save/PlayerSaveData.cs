/*
 * Plain data classes that make up one player's save: coins, score, purchase flags, equipped items,
 * per-item lists and reward strings. PlayerSaveData is the root object. PlayerSaveFile serializes
 * it and also returns a fresh one when no usable file exists. PlayerSave hands one out as its
 * default accumulator. The other classes are the element types of its equipment and lists.
 */
using System.Collections.Generic;

namespace DraviDex.Save
{
	public class PlayerSaveData: IPlayerSaveData
	{
		/// <summary>
		/// A fresh save starts at zero coins and score with no flags set and a default loadout. Its
		/// lists are empty rather than null, so code adding entries needs no null checks.
		/// </summary>
		public PlayerSaveData()
		{
			Coins = 0;
			Scores = 0;
			BoostPack = false;
			AdBlock = false;
			
			Equipment = new EquipmentSaveData()
			{
				PrimaryWeapon = "Katana",
				SecondaryWeapon = "Revolver",
				Skin = "Hunter",
			};
			
			Weapons = new List<IWeaponSaveData>();
			Skins = new List<ISkinSaveData>();
			Levels = new List<ILevelSaveData>();
			Stats = new List<IStatSaveData>();
			Achievements = new List<IAchievementSaveData>();
			
			Rewards = new List<string>();
		}

		public int Coins { get; set; }
		public int Scores { get; set; }
		public bool BoostPack { get; set; }
		public bool AdBlock { get; set; }
		public IEquipmentSaveData Equipment { get; set; }
		public IList<IWeaponSaveData> Weapons { get; set; }
		public IList<ISkinSaveData> Skins { get; set; }
		public IList<ILevelSaveData> Levels { get; set; }
		public IList<IStatSaveData> Stats { get; set; }
		public IList<IAchievementSaveData> Achievements { get; set; }
		public IList<string> Rewards { get; set; }
	}

	public class EquipmentSaveData : IEquipmentSaveData
	{
		public string PrimaryWeapon { get; set; }
		public string SecondaryWeapon { get; set; }
		public string Skin { get; set; }
	}

	public class WeaponSaveData : IWeaponSaveData
	{
		public string Name { get; set; }
		public bool Unlocked { get; set; }
		public bool Acquired { get; set; }
	}

	public class SkinSaveData : ISkinSaveData
	{
		public string Name { get; set; }
		public bool Unlocked { get; set; }
		public bool Acquired { get; set; }
	}

	public class LevelSaveData : ILevelSaveData
	{
		public string Name { get; set; }
		public int Highscore { get; set; }
		public bool HealthBonus { get; set; }
		public bool PerkBonus { get; set; }
		public bool Unlocked { get; set; }
	}

	public class StatSaveData : IStatSaveData
	{
		public string Name { get; set; }
		public int Level { get; set; }
	}

	public class AchievementSaveData : IAchievementSaveData
	{
		public string Key { get; set; }
		public int Amount { get; set; }
	}
}
