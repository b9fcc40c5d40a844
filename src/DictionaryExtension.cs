using System.Collections.Generic;

/// <summary>
/// Dictionary helpers of the game's lists.
/// </summary>
public static class DictionaryExtension
{
	/// <summary>
	/// Adds every entry of other; an entry whose key is already there replaces it.
	/// </summary>
	public static void Merge<TKey, TValue>(this Dictionary<TKey, TValue> self, IDictionary<TKey, TValue> other)
	{
		foreach (KeyValuePair<TKey, TValue> kv in other)
		{
			self[kv.Key] = kv.Value;
		}
	}
}
