using UnityEngine;

/// <summary>
/// Window of the rewards still to be won at one checkpoint floor, from
/// Menu_Endless.floorMapAchievedDic (the battle end's "reward_not_achived"). Closing it hides
/// it and sends messageName to messageObject.
/// </summary>
public class Menu_EndlessFloorMapAchivement : MonoBehaviour
{
	public UILabel ulTitle;
	public UILabel ulText;

	public GameObject messageObject;
	public string messageName;

	public void OnStart(int floor)
	{
		ulTitle.text = floor.ToString() + "F";
		string text = "";
		Menu_Endless.RewardDataList data;
		if (Menu_Endless.floorMapAchievedDic.TryGetValue(floor, out data))
		{
			foreach (Menu_Endless.RewardData reward in data.rewardList)
			{
				text += reward.reward_text + "\n";
			}
		}
		ulText.text = text;
	}

	private void ClickClose()
	{
		gameObject.SetActive(false);
		if (messageObject != null)
		{
			messageObject.SendMessage(messageName);
		}
	}
}
