using System.Collections.Generic;

/// <summary>
/// Mystic weapon queries on an owned item that the mystic screens read.
/// </summary>
public static class ItemMysticExtension
{
	/// <summary>The elements attached at levels 1 to 3, skipping levels with none (0).</summary>
	public static List<int> getAttachedElement(this u_item item)
	{
		List<int> elements = new List<int>();
		foreach (int element in new int[] { item.ElementAttachLv1, item.ElementAttachLv2, item.ElementAttachLv3 })
		{
			if (element != 0)
			{
				elements.Add(element);
			}
		}
		return elements;
	}
}
