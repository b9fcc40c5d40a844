/*
 * Steps through the static RewardList one entry at a time. dispCollaboReward starts at index 0,
 * and checkNext shows the current entry in overlayWindow. pushWindowOK plays a sound and advances
 * to the next entry. When the list is null or used up, EndBonus clears it and hands display
 * priority back to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_CollaboRewardScript : BodyMenuBase {
#region 変数

	/// <summary>
	/// Static handle to this menu's GameObject, assigned in Awake.
	/// </summary>
	public static GameObject MenuCollaboRewardScriptObject { get; set; }

	public class RewardData
	{
		public Define.eItemType type;
		public int id;
		public int amount;
		public string message;
		public string message2;
	}

	public CollaboRewardOverlayWindow	overlayWindow;

	public static List<RewardData> RewardList { get; set; }
	
	int waitCount;
	int checkIndex;
#endregion
#region MonoBehaviourメソッド
		void Awake () {
		MenuCollaboRewardScriptObject = gameObject;
	}
	
	void Start () {
		overlayWindow.Initialize();
	}
	
#endregion
#region 独自メソッド

	public override GameObject Initialize()
	{
		
		return gameObject;
	}
	
	void dispCollaboReward(){
		checkIndex = 0;
		checkNext();
	}

	void checkNext(){
		// A null list is treated like an empty one and ends the sequence straight away.
		if(RewardList == null)
		{
			EndBonus();
			return;
		}

		if (RewardList.Count > checkIndex){
			RewardData data = RewardList[checkIndex];
			// The entry's message2 decides whether the window shows an item icon or the mail icon.
			overlayWindow.Initialize(data.type, data.id, data.amount, data.message, data.message2);
			overlayWindow.scaleOpen();
		}else{
			EndBonus();
		}
	}

	void pushWindowOK(){
		SoundDrv.PlaySe("se1001");
		checkIndex++;
		checkNext();
	}

	void EndBonus(){
		// Clearing the list means a later run shows nothing unless RewardList is filled again.
		RewardList = null;
		MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().menuPriorityDispMode();
	}
#endregion
}
