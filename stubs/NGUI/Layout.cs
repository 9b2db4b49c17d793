// Stand-in for NGUI 2.x layout (UIGrid, UITable): place the active children of their object in cells,
// in child order. A grid fills rows left to right; a table fills columns top to bottom, and its
// repositionNow lays it out on its next Update.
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
		NGUILayout.Place(transform, cellWidth, cellHeight, maxPerLine, true);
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
		NGUILayout.Place(transform, cellWidth, cellHeight, maxPerLine, false);
	}
}

internal static class NGUILayout
{
	/// <summary>
	/// Places the active children in cells, along rows (a grid) or down columns (a table), maxPerLine
	/// to a line; 0 puts them all on one line.
	/// </summary>
	internal static void Place(Transform parent, float cellWidth, float cellHeight, int maxPerLine, bool rows)
	{
		int i = 0;
		foreach (Transform child in parent)
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			child.localPosition = new Vector3((rows ? along : across) * cellWidth, -(rows ? across : along) * cellHeight, child.localPosition.z);
			i++;
		}
	}
}
