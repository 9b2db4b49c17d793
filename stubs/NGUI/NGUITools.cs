// Stand-in for NGUI 2.x (NGUITools): the helpers the game calls, on the engine stand-in's objects.
using UnityEngine;

public static class NGUITools
{
	private static float sSoundVolume = 1f;

	/// <summary>
	/// Volume of NGUI's UI sounds, 0 to 1.
	/// </summary>
	public static float soundVolume
	{
		get { return sSoundVolume; }
		set { sSoundVolume = value; }
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// Instantiates prefab as a child of parent, at the parent's origin and on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// Destroys obj; a GameObject is first taken out of its parent, so it leaves the hierarchy at once.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (obj != null)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.transform.parent = null;
			}
			Object.Destroy(obj);
		}
	}

	/// <summary>
	/// The first component T on go or on one of its parents, nearest first.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		Transform t = go.transform;
		while (t != null)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
			t = t.parent;
		}
		return null;
	}

	/// <summary>
	/// Path of go from its root, e.g. "Root/Child/Name".
	/// </summary>
	public static string GetHierarchy(GameObject go)
	{
		string path = go.name;
		Transform t = go.transform.parent;
		while (t != null)
		{
			path = t.gameObject.name + "/" + path;
			t = t.parent;
		}
		return path;
	}
}
