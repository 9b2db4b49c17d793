/*
 * Maps each DataTables value to an asset and a file path, and reads that file's text on request.
 * GetTableContents takes the first entry whose DataTable matches, so later duplicates for the same
 * value are never read.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[RequireEditor(typeof(DataTablesInfo))]
public class DataTablesInfo : BaseScriptableHolder
{	
	#region DataTable enum

	public enum DataTables
	{
		None,
		Animation,
		CharacterInfo,
		PerkInfo,
		StatInfo,
		CharacterEffects,
		WeaponInfo,
		CharacterStats
	}

	#endregion

	#region DataPath class

	[System.Serializable]
	public class DataPath
	{
		public DataTables DataTable;
		public Object Table;
		public string Path = string.Empty;
	}

	#endregion

	#region Members
	public List<DataPath> dataPaths = new List<DataPath>();
	#endregion
	
	#region Methods

	public string GetTableContents(DataTables pDataTable)
	{
		var lTable = dataPaths.FirstOrDefault(item => (item.DataTable == pDataTable));
		if (lTable == null)
		{
			return string.Empty;
		}
		// No matching entry or an empty path gives an empty string; a path to a file that does not
		// exist still throws from File.ReadAllText.
		if(lTable.Path == string.Empty)
			return string.Empty;
		return System.IO.File.ReadAllText(lTable.Path);
	}
	#endregion
}
