/*
 * Unity component that saves and loads player data through PlayerSaveFile. It copies its inspector
 * encryption flag into the shared static setting before every file access.
 */
using DraviDex;
using UnityEngine;

namespace DraviDex.Save
{
	public class PlayerSave : SaveAccumulator<IPlayerSaveData>
	{
		public bool encryption;
		
		protected override object DefaultAccumulator
		{
			get { return new PlayerSaveData();}
		}

		protected override void DoSave(IPlayerSaveData data)
		{
			PlayerSaveFile.Encryption = encryption;
			PlayerSaveFile.SaveFile(data);
		}

		protected override IPlayerSaveData AccumulateLoad()
		{
			PlayerSaveFile.Encryption = encryption;
			return PlayerSaveFile.LoadFile();
		}
	}
}
