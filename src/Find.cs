using UnityEngine;

/// <summary>
/// Hierarchy lookups.
/// </summary>
public static class Find
{
	/// <summary>
	/// The nearest ancestor of child (or child itself) named name, or null.
	/// </summary>
	public static Transform FindParent(Transform child, string name)
	{
		for (Transform t = child; t != null; t = t.parent)
		{
			if (t.name == name)
			{
				return t;
			}
		}
		return null;
	}
}
