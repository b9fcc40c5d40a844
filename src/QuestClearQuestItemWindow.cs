using UnityEngine;

/// <summary>
/// Window showing one item got (after a quest, a plate or from mail): children "ItemIcon",
/// "Name", "Num", "New" and the confirm button "OKButton", whose message goes to the receiver
/// given to Initialize.
/// </summary>
public class QuestClearQuestItemWindow : MonoBehaviour
{
	/// <summary>
	/// The confirm button sends event_method (by default "pushConfirmButton") to event_receiver;
	/// with no receiver the button keeps its target. disp shows the window at once.
	/// </summary>
	public void Initialize(GameObject event_receiver, string event_method, bool disp)
	{
		if (event_receiver != null)
		{
			UIButtonMessage button = transform.Find("OKButton").GetComponent<UIButtonMessage>();
			button.target = event_receiver;
			button.functionName = string.IsNullOrEmpty(event_method) ? "pushConfirmButton" : event_method;
		}
		gameObject.SetActive(disp);
	}

	/// <summary>
	/// Shows the item category/id (Define.eItemType numbering) with its count; is_new marks it new.
	/// </summary>
	public void Set(int category, int id, int num, bool is_new)
	{
		transform.Find("ItemIcon").GetComponent<ItemIcon>().setIcon((Define.eItemType)category, id, num);
		transform.Find("Name").GetComponent<UILabel>().text = MenuCommon.GetItemName(category, id);
		transform.Find("Num").GetComponent<UILabel>().text = num > 0 ? "×" + num : string.Empty;
		transform.Find("New").gameObject.SetActive(is_new);
		gameObject.SetActive(true);
	}
}
