/*
 * A ScriptableObject asset that holds a list of per-material texture records, which TextureManager
 * indexes by material name to build Resources paths.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class MaterialDataStore : ScriptableObject
{
	public List<MaterialData> list;
	
	public void AddMaterialDataToList(MaterialData mData)
	{
		// The list is created on the first add.
		if(list == null)
			list = new List<MaterialData>();
		
		list.Add(mData);
	}
}

[Serializable]
public class MaterialData
{
	public string material;
	public string texture;
	public string texturePath;
	public string fixedTexturePath;
	public string materialPath;
}
