/// <summary>
/// Random numbers usable from any thread (the AI runs on its own).
/// </summary>
public static class JalririaRandom
{
	/// <summary>An int in [min, maxExclusive), as UnityEngine.Random.Range(int, int).</summary>
	public static int Range(int min, int maxExclusive)
	{
		// An empty or reversed range returns min instead of throwing.
		if (maxExclusive <= min)
			return min;
		return System.Random.Shared.Next(min, maxExclusive);
	}
}
