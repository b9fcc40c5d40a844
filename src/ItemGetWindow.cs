using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Window listing items just received in the main menu (after a sale, for example): one line per
/// item in its child "Text".
/// </summary>
public class ItemGetWindow : MonoBehaviour
{
	public List<MenuCommon.ItemData> Items { get; private set; }

	/// <summary>
	/// Shows the items with the sound se.
	/// </summary>
	public void Initialize(List<MenuCommon.ItemData> data, string se)
	{
		Items = data;
		List<string> lines = new List<string>();
		foreach (MenuCommon.ItemData item in data)
		{
			lines.Add(MenuCommon.GetItemName((int)item.Type, item.Id) + " ×" + item.Amount);
		}
		transform.Find("Text").GetComponent<UILabel>().text = string.Join("\n", lines);
		SoundDrv.PlaySe(se);
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
