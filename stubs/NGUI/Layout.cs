// Stand-in for NGUI 2.x layout (UIGrid, UITable): place the active children of their object in cells,
// in child order. A grid fills rows left to right; a table fills columns top to bottom, and its
// repositionNow lays it out on its next Update.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>
	/// Cells per row; 0 puts every child on one row.
	/// </summary>
	public int maxPerLine;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in NGUILayout.ActiveChildren(transform))
		{
			int col = maxPerLine > 0 ? i % maxPerLine : i;
			int row = maxPerLine > 0 ? i / maxPerLine : 0;
			child.localPosition = new Vector3(col * cellWidth, -row * cellHeight, child.localPosition.z);
			i++;
		}
	}
}

public class UITable : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>
	/// Cells per column; 0 puts every child in one column.
	/// </summary>
	public int maxPerLine;

	public bool repositionNow;

	public void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in NGUILayout.ActiveChildren(transform))
		{
			int row = maxPerLine > 0 ? i % maxPerLine : i;
			int col = maxPerLine > 0 ? i / maxPerLine : 0;
			child.localPosition = new Vector3(col * cellWidth, -row * cellHeight, child.localPosition.z);
			i++;
		}
	}
}

internal static class NGUILayout
{
	internal static List<Transform> ActiveChildren(Transform parent)
	{
		var list = new List<Transform>();
		foreach (Transform child in parent)
		{
			if (child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		return list;
	}
}
