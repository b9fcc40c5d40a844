using UnityEngine;

/// <summary>
/// Quick menu opened by a long tap on a catalogue entry (memoria, item or stock).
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
		// The menu opens next to the entry it was opened from.
		transform.position = target.transform.position;
		gameObject.SetActive(true);
	}

	public void cancelQuickMenu()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
		TargetObject = null;
	}
}
