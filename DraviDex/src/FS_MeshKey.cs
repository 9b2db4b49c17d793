/*
 * Value key pairing a material with a static flag, so equal pairs compare equal and hash alike.
 */
using UnityEngine;

public class FS_MeshKey {
	public bool isStatic;
	public Material mat;
	public FS_MeshKey(Material m, bool s)	{
		isStatic = s;
		mat = m;
	}
	
	public override bool Equals(object obj)
	{
		if (!(obj is FS_MeshKey))
			return false;
		FS_MeshKey objKey = (FS_MeshKey) obj;
		
		if (objKey.isStatic == isStatic && objKey.mat == mat)
			return true;
		else
			return false;
	}
	
	public override int GetHashCode()
	{
		// Equal keys share both parts, so XOR gives them equal hashes.
		return  isStatic.GetHashCode() ^ mat.GetHashCode();
	}
}
