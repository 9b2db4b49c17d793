/*
 * Lists ScriptableObject assets, each entry recording the asset, a type name and two paths, and
 * looks up an asset by type. GetScriptableHolder<T> compares each stored type string with
 * typeof(T).ToString(), which is the namespace-qualified name. It returns the first match, or logs
 * an error and returns null.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

[RequireEditor(typeof(ScriptableHolderRoot))]
public class ScriptableHolderRoot : BaseScriptableHolder {
	#region ScriptableHolderEntry class

	[Serializable]
	public class ScriptableHolderEntry
	{
		[SerializeField]
		public Object SciptableObjectAsset;
		
		[SerializeField]
		public string ScriptableObjectType;

		[SerializeField] 
		public string PathRelativeToResources;

		[SerializeField]
		public string Path;
	}

	#endregion

	#region Properties

	public List<ScriptableHolderEntry> scriptableHolderEntries;

	#endregion
	
	#region Methods


	/// <summary>
	/// Returns the text after the last case-insensitive occurrence of pFolder, or the input
	/// unchanged when pFolder is absent; "Assets/Resources/Data/x.asset" with "Resources/" gives
	/// "Data/x.asset".
	/// </summary>
	string PathRelativeToFolder(string pInput, string pFolder)
	{
		var lStart = pInput.LastIndexOf(pFolder, StringComparison.CurrentCultureIgnoreCase);
		if (lStart == -1)
		{
			return pInput;
		}
		return pInput.Remove(0, lStart + pFolder.Length);
	}

	public Object GetScriptableHolder<T>()
	{
		var lItem = scriptableHolderEntries.FirstOrDefault(item => item.ScriptableObjectType == typeof(T).ToString());
		if (lItem == null)
		{
			Debug.LogError("Entry not found");
			return null;
		}
		return lItem.SciptableObjectAsset;
	}

	#endregion
}
