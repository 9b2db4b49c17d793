using System;
using UnityEngine;

/// <summary>
/// Can be applied more than once to a class, one per editor to generate.
/// </summary>
[AttributeUsage(AttributeTargets.Class,
        AllowMultiple = true)]
public class RequireEditor : Attribute
{
	private string mDirrectory;


	/// <summary>
	/// Initializes a new instance of the <see cref="RequireEditor"/> class.
	/// </summary>
	/// <param name="targetType">An essence.</param>
	/// <param name="name">The name of Editor's class.</param>
	/// <param name="dirrectory">A dirrectory of Editor.</param>
	public RequireEditor(Type targetType, string name, string dirrectory)
	{
		Name = name;
		// Null keeps the default directory, which is worked out at read time.
		mDirrectory = dirrectory;
		Target = targetType;
	}

	public RequireEditor(Type targetType, string dirrectory)
		: this(targetType, null, dirrectory)
	{
	}

	public RequireEditor(Type targetType)
		: this(targetType, null, null)
	{
	}

	/// <summary>
	/// Gets the default dirrectory, that is <c>"Assets/Editor/AutoViewer/Generated Editors/"</c>.
	/// </summary>
	public static string DefaultDirrectory
	{
		get
		{
			// Based on Application.dataPath, so the path is absolute and ends with a slash.
			return Application.dataPath + "/Editor/AutoViewer/Generated Editors/";
		}
	}

	/// <summary>
	/// Specifies a Name of Editor.
	/// </summary>
	public string Name { get; set; }

	/// <summary>
	/// Specifies a dirrectory, with postfix <c>@"/"</c>.<para/>
	/// E.g. <c>"Assets/Editors/"</c>
	/// </summary>
	public string Dirrectory
	{
		// A null value falls back to DefaultDirrectory; an empty string does not.
		get { return mDirrectory ?? DefaultDirrectory; }
		set { mDirrectory = value; }
	}

	/// <summary>
	/// Specifies a type for matching.
	/// </summary>
	public Type Target { get; private set; }
}
