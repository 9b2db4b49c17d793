/*
 * Abstract ScriptableObject base that DataTablesInfo and ScriptableHolderRoot both derive from.
 */
using UnityEngine;

public abstract class BaseScriptableHolder : ScriptableObject
{
	protected BaseScriptableHolder()
	{
	}
}
