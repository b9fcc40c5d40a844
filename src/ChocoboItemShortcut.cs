using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bar of the usable chocobo items under the map. A tap focuses an item, a tap on the focused item
/// uses it (through ChocoboUI, which asks first where the item needs it).
/// </summary>
public class ChocoboItemShortcut : MonoBehaviour
{
	public GameObject bar;
	public GameObject iconParent;
	public ItemIcon iconTemplate;
	public GameObject focusMark;
	public float iconInterval = 100.0f;

	private List<u_item_chocobo> items = new List<u_item_chocobo>();
	private List<GameObject> icons = new List<GameObject>();
	private u_item_chocobo selectedItem;
	private bool isEnabled = true;

	public u_item_chocobo SelectedItem
	{
		get { return selectedItem; }
	}

	// Where the bar sits; the map keeps clear of it.
	public Vector3 getBarPosition()
	{
		return bar.transform.localPosition;
	}

	public void genShortcut(List<u_item_chocobo> use_items)
	{
		foreach (GameObject icon in icons)
		{
			GameObject.Destroy(icon);
		}
		icons.Clear();
		items = new List<u_item_chocobo>(use_items);

		for (int i = 0; i < items.Count; i++)
		{
			GameObject obj = Instantiate(iconTemplate.gameObject);
			obj.name = "shortcut_" + i;
			obj.transform.parent = iconParent.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(iconInterval * i, 0.0f, 0.0f);
			obj.GetComponent<ItemIcon>().setIcon(items[i].Type, items[i].Iid, items[i].Num);
			UIButtonMessage message = obj.GetComponent<UIButtonMessage>();
			if (message == null)
			{
				message = obj.AddComponent<UIButtonMessage>();
			}
			message.target = gameObject;
			message.functionName = "selectShortcut";
			obj.SetActive(true);
			icons.Add(obj);
		}

		// The focus stays on the same item while it is still in the bar.
		int index = selectedItem != null ? items.FindIndex(item => item.Id == selectedItem.Id) : -1;
		if (index < 0)
		{
			removeFocus();
		}
		else
		{
			setFocus(index);
		}
	}

	public void removeFocus()
	{
		selectedItem = null;
		focusMark.SetActive(false);
	}

	public void setEnabled(bool enabled)
	{
		isEnabled = enabled;
		if (!enabled)
		{
			removeFocus();
		}
	}

	private void setFocus(int index)
	{
		selectedItem = items[index];
		focusMark.transform.localPosition = icons[index].transform.localPosition;
		focusMark.SetActive(true);
	}

	private void selectShortcut(GameObject icon)
	{
		int index = icons.IndexOf(icon);
		if (!isEnabled || index < 0 || API_Access.AccessSemaphore)
		{
			return;
		}
		if (selectedItem != null && selectedItem.Id == items[index].Id)
		{
			u_item_chocobo use_item = selectedItem;
			removeFocus();
			ChocoboMap.GetInstance().MapBtnDisable();
			ChocoboUI.Instance.setStickyPress(true);
			ChocoboUI.Instance.itemDetailNo(use_item);
		}
		else
		{
			SoundDrv.PlaySe("se1001");
			setFocus(index);
		}
	}
}
