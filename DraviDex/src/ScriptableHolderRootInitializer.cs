/*
 * Loads the ScriptableHolderRoot asset from a Resources entry named after the type and caches it
 * in a static field. The static constructor tries once up front. When that load fails, the
 * property retries on each access, logging an error and returning null while the asset cannot be
 * loaded.
 */
using UnityEngine;

public class ScriptableHolderRootInitializer
{
	private static ScriptableHolderRoot mScriptableHolderRoot;

	static ScriptableHolderRootInitializer()
	{
		var lResource = Resources.Load(typeof(ScriptableHolderRoot).Name, typeof(ScriptableHolderRoot));
		var lScriptableObject = lResource as ScriptableHolderRoot;
		if (lScriptableObject == null)
		{
			Debug.LogError("Paths scriptable object unavailable");
			return;
		}
		mScriptableHolderRoot = lScriptableObject;
	}

	public ScriptableHolderRootInitializer() {}
	
	public static ScriptableHolderRoot ScriptableHolderRoot
	{
		get
		{
			// Unity's overloaded null check also treats a destroyed asset as null, so it triggers
			// a reload.
			if (mScriptableHolderRoot != null)
			{
				return mScriptableHolderRoot;
			}
			var lResource = Resources.Load(typeof(ScriptableHolderRoot).Name, typeof(ScriptableHolderRoot));

			var lScriptableObject = lResource as ScriptableHolderRoot;
			if (lScriptableObject == null)
			{
				Debug.LogError("Paths scriptable object unavailable");
				return null;
			}
			mScriptableHolderRoot = lScriptableObject;
			return mScriptableHolderRoot;
		}
	}
}
