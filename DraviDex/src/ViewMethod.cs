/*
 * Marks a method and builds one GUI entry for each position in the given names and tooltips.
 */
using System;
using System.Linq;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
public class ViewMethod : Attribute
{
	/// <summary>
	/// Starts as an empty array, so Contents is never null, even with the parameterless
	/// constructor.
	/// </summary>
	private readonly GUIContent[] mContents = new GUIContent[0];

	public ViewMethod()
	{
	}

	public ViewMethod(string[] names, string[] tooltips)
		: this()
	{
		// The longer array sets the count. With two names and no tooltips, this gives two entries
		// with null tooltips, because ElementAtOrDefault fills missing positions with null.
		var count = Mathf.Max(names != null ? names.Length : 0, tooltips != null ? tooltips.Length : 0);
		mContents = new GUIContent[count];

		for (var i = 0; i < count; i++)
		{
			var name = names != null ? names.ElementAtOrDefault(i) : null;
			var tooltip = tooltips != null ? tooltips.ElementAtOrDefault(i) : null;
			mContents[i] = new GUIContent(name, tooltip);
		}
	}

	public ViewMethod(string methodName, string[] names, string[] tooltips)
		: this(names, tooltips)
	{
		Name = methodName;
	}

	public string Name { get; set; }
	public GUIContent[] Contents
	{
		get { return mContents; }
	}
}
