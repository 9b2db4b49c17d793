/*
 * Unity asset that keeps a serialized byte payload behind the Data property and always reports an
 * empty Path.
 */
using System;
using UnityEngine;

[Serializable]
public class BehaveAsset : ScriptableObject, Behave.Assets.IBehaveAsset
{
	[HideInInspector]
	public byte[] data;
	
	public BehaveAsset() : base() {}

	public byte[] Data
	{
		get { return data; }
		set { data = value; }
	}
	
    public string Path
    {
    	get { return String.Empty; }
    }
}
