/*
 * Marks a field or property for display. Without a name, Name stays null.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class ViewField : Attribute
{
	public ViewField()
	{
	}

	public ViewField(string name)
	{
		Name = name;
	}

	public string Name { get; private set; }
}
