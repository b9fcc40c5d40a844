using UnityEngine;

/// <summary>
/// Quick menu opened by a tap on a catalogue entry (memoria, item or stock) outside the tutorial.
/// Its buttons (wired in the prefab): "StatusButton", a memoria's status and equipment screen (the
/// screen the tutorial opens directly, with its favourite); "DetailButton", an item's detail window
/// (with its favourite) or a stock's; "CancelButton".
/// </summary>
public class QuickMenu : MonoBehaviour
{
	public u_character CharacterData { get; private set; }
	public u_item ItemData { get; private set; }
	public u_stock StockData { get; private set; }
	public GameObject TargetObject { get; private set; }

	public void dispMenu(u_character data, GameObject target) { open(data, null, null, target); }
	public void dispMenu(u_item data, GameObject target) { open(null, data, null, target); }
	public void dispMenu(u_stock data, GameObject target) { open(null, null, data, target); }

	void open(u_character chara, u_item item, u_stock stock, GameObject target)
	{
		CharacterData = chara;
		ItemData = item;
		StockData = stock;
		TargetObject = target;
		wire("StatusButton", "pushStatus").SetActive(chara != null);
		wire("DetailButton", "pushDetail").SetActive(chara == null);
		wire("CancelButton", "cancelQuickMenu");
		// The menu opens next to the entry it was opened from.
		transform.position = target.transform.position;
		gameObject.SetActive(true);
	}

	GameObject wire(string button, string function)
	{
		GameObject obj = transform.Find(button).gameObject;
		UIButtonMessage message = obj.GetComponent<UIButtonMessage>();
		message.target = gameObject;
		message.functionName = function;
		return obj;
	}

	public void cancelQuickMenu()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
		TargetObject = null;
	}

	// The memoria's status and equipment screen.
	void pushStatus()
	{
		u_character chara = CharacterData;
		cancelQuickMenu();
		MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setSlotEquipMenu", chara, false, true);
	}

	// The item's detail window, its favourite shown on the entry; or the stock's.
	void pushDetail()
	{
		u_item item = ItemData;
		u_stock stock = StockData;
		GameObject entry = TargetObject;
		cancelQuickMenu();
		if (item != null)
		{
			MainMenuScript.dispItemDetailWindow(item, entry);
		}
		else
		{
			MainMenuScript.dispItemDetailWindow(stock);
		}
	}
}
