using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
	// The first object named so anywhere below the transform (depth first), or null.
	public static Transform FindByName(this Transform transform, string name)
	{
		foreach (Transform child in transform)
		{
			if (child.name == name)
				return child;
			Transform found = child.FindByName(name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// Adds amount to the key's count. A missing key starts at 0, so adding 3 to a new key stores
	/// 3.
	/// </summary>
	public static void AddOrIncrement<TKey>(this Dictionary<TKey, int> dictionary, TKey key, int amount)
	{
		int count;
		dictionary.TryGetValue(key, out count);
		dictionary[key] = count + amount;
	}
}
