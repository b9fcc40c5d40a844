/*
 * Shows one yakata mission, chosen by YakataSelectId from MasterData.YakataData. The screen has
 * the mission's title and text, a grid of reward tiles, per-element reward counts and one action
 * button whose handler depends on the mission's status and achieve type. startCheck sets up the
 * main menu header and reaches updateYakataQuestWindow through finishCheck, and each refresh
 * rebuilds the reward tiles with SetRewardItem. Buttons and popups call the push handlers by
 * method name. The reward, review and check handlers create request components that receive this
 * instance, with public finish methods as their completion points, and most of those paths end in
 * pushRewardOK, which leaves this screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Menu_YakataQuest : BodyMenuBase {
	
	/// <summary>
	/// Set in Awake so other menus can hand this object to MainMenuScript.changeBodyMenu, the same
	/// way this class uses Menu_PartyScript.MenuPartyScriptObject.
	/// </summary>
	static GameObject menuYakataQuestScriptObject = null;
	public static GameObject MenuYakataQuestScriptObject{
		get{return menuYakataQuestScriptObject;}
	}

	//その時の選択抜けるユニット３体のIndex
	public static int Option0{ set; get;}
	public static int Option1{ set; get;}
	public static int Option2{ set; get;}
	/// <summary>
	/// Index into MasterData.YakataData that every refresh and push handler reads, so it must be
	/// set before startCheck or any button is used.
	/// </summary>
	public static int YakataSelectId{set;get;}

	/// <summary>
	/// Both this public field and the property below read and write the same flag.
	/// </summary>
	public static bool isYakataBouken = false;
	public static bool IsYakataBouken{
		set{ isYakataBouken = value; }
		get{ return isYakataBouken; }
	}
	
	// クエストミッションウィンドウ
	public GameObject yakataQuestMainWindow;
	public UILabel txtMissionTitle;
	public UILabel txtMissionInfoObject;
	public UIButtonMessage buttonMessageObject;
	public UILabel buttonLabelObject;
	public UISprite buttonSpriteObject;
	public GameObject jumpButton;
	public GameObject clearMark;
	public GameObject rewardGilObject;
	/// <summary>
	/// Filled in the scene or by Awake; updateYakataQuestWindow reads RewardElement at the same
	/// indices, so that array must be at least this long.
	/// </summary>
	public List<GameObject> rewardElementObject;
	/// <summary>
	/// Kept inactive and only cloned, so the template itself never appears among the reward tiles.
	/// </summary>
	public GameObject rewardItemTemplate;
	public GameObject dragPanelMissionInfo;
	public GameObject dragPanelReward;

	/// <summary>
	/// Cleared at the end of every finishCheck, so a skip covers only the next call.
	/// </summary>
	bool checkExceptSkip = false;

	/// <summary>
	/// The static reference is taken here, before Initialize, and the window starts hidden until
	/// finishCheck shows it.
	/// </summary>
	void Awake(){
		menuYakataQuestScriptObject = this.gameObject;
		yakataQuestMainWindow.SetActive(false);
		// The scene's reward slots, one per element.
		if (rewardElementObject == null) rewardElementObject = sceneSlots(yakataQuestMainWindow, "RewardElement", m_yakata.RewardMax);
		rewardItemTemplate.SetActive(false);
	}
	public override GameObject Initialize(){
		return this.gameObject;
	}

	/// <summary>
	/// Sets the category, UI flags, material text and sub-category title first, then passes issue
	/// false so finishCheck shows no dialog and goes straight to the refresh.
	/// </summary>
	private void startCheck(){
		m_yakata yakata = MasterData.YakataData [YakataSelectId];

		yakataQuestMainWindow.SetActive(false);
		MainMenuScript.changeCategory (MenuCommon.MenuType.Quest);
		MainMenuScript.setUI (MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		MainMenuScript.updateMaterialWindow (MenuCommon.ActivityTextDataDict [76]);
		MainMenuScript.setSubCategoryName ("ミッション詳細");
		finishCheck (false, yakata.Info, false);
	}
	/// <summary>
	/// Only the issue flag matters here: with issue true and no skip, an OK dialog opens on top of
	/// the refreshed window. The text and jump arguments are not read.
	/// </summary>
	public void finishCheck(bool issue, string text, bool jump){
		if (!checkExceptSkip && issue) {
			MainMenuScript.dispMenuWindow (MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict [89], Vector2.zero, null, null, "はい", null, null, "いいえ", false,"プレミアムメモリアを返喚する");
		}
		checkExceptSkip = false;
		yakataQuestMainWindow.SetActive(true);
		updateYakataQuestWindow ();
	}

	void pushQuestAccept(){
		SoundDrv.PlaySe("se1001");
    }
    public void noneQuest()
    {
        updateYakataQuestWindow();
		MainMenuScript.dispMenuWindow (MenuCommon.WindowType.OK, "受諾可能なクエストが在りませんでした。", Vector2.zero, this.gameObject, "pushRewardOK", "はい", null, null, "いいえ", false,"プレミアムメモリアを返喚する");
		return;
    }
	public void finishAccept(string text, bool jump){
        updateYakataQuestWindow();
		return;
	}

	/// <summary>
	/// The party menu is told to use a fixed party and to treat the run as yakata, and it is filled
	/// before the menu switch is requested.
	/// </summary>
	void pushJumpQuest(){
		SoundDrv.PlaySe("se1001");
		m_yakata yakata = MasterData.YakataData [YakataSelectId];
		Menu_PartyScript.IsYakata = true;
		Menu_PartyScript.UseFixParty = true;
		Menu_PartyScript.InitFixParty ();
		// Copies the first five Memoria entries, so every mission row needs at least five of them.
		for ( int i=0 ; i<5 ; i++ ) {
			Menu_PartyScript.FixParty[i] = yakata.Memoria[i];
		}

		MainMenuScript.changeBodyMenu ("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setStartingQuestMenu", null,
			false, true, false, false);
	}
	
	/// <summary>
	/// The request object lives on its own new GameObject and is given this instance;
	/// finishGetReward is the public method that then shows the result popup.
	/// </summary>
	void pushGetReward(){
		SoundDrv.PlaySe("se1001");
		GameObject obj = new GameObject("yakata_getreward_apiobj");
		Yakata_getreward ep = obj.AddComponent<Yakata_getreward>();
		ep.startGet(MasterData.YakataData[YakataSelectId].Id,this);
	}
	public void finishGetReward(){
		MainMenuScript.dispMenuWindow (MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict [90], Vector2.zero, this.gameObject, "pushRewardOK", "はい", null, null, "いいえ", false,"プレミアムメモリアを返喚する");
		return;
	}

	/// <summary>
	/// Closes the popup first. When a unit or item count of PossData exceeds its combined inventory
	/// numbers, it opens Menu_Quest with genMapItem; otherwise it acts as the back button. For
	/// example, a base of 100 plus 0 with 105 units held goes to Menu_Quest.
	/// </summary>
	void pushRewardOK(){
		MainMenuScript.closeMenuWindow ();
		int unitInventory = MenuCommon.UserUnit.InventoryNum + MenuCommon.UserUnit.InventoryNum_Quest;
		int itemInventory = MenuCommon.UserItem.InventoryNum + MenuCommon.UserItem.InventoryNum_Quest;
		// The unit check comes first; the item check runs only when units fit.
		if (unitInventory < MenuCommon.UserUnit.PossData.Count) {
			MainMenuScript.changeBodyMenu("Menu_Quest", Menu_QuestScript.MenuQuestScriptObject, "genMapItem", null, true, true, false, false);
			return;
		}
		else if (itemInventory < MenuCommon.UserItem.PossData.Count) {
			MainMenuScript.changeBodyMenu("Menu_Quest", Menu_QuestScript.MenuQuestScriptObject, "genMapItem", null, true, true, false, false);
			return;
		}
		MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript> ().pushBackButton ();
	}

	void pushReview() {
		SoundDrv.PlaySe("se1001");
		GameObject obj = new GameObject("yakata_review_apiobj");
		Yakata_review ep = obj.AddComponent<Yakata_review>();
		ep.startGet(this);
	}
	/// <summary>
	/// Opens the URL and then leaves the screen through pushRewardOK; finishSQMKCheck follows the
	/// same order.
	/// </summary>
	public void finishReview(string review_url){
		Application.OpenURL(review_url);
		pushRewardOK ();
		return;
	}

	void pushSQMKCheck() {
		SoundDrv.PlaySe("se1001");
		GameObject obj = new GameObject("yakata_thanks_apiobj");
		Yakata_thanks ep = obj.AddComponent<Yakata_thanks>();
		ep.startGet(this);
	}
	public void finishSQMKCheck(string sqmk_url){
		Application.OpenURL(sqmk_url);
		pushRewardOK ();
		return;
	}

	/// <summary>
	/// Closes the open popup and rebuilds the whole screen from the current master data.
	/// </summary>
	void checkAgain(){
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeMenuWindow ();
		startCheck ();
	}

	/// <summary>
	/// Both scroll areas return to their start, so new text or rewards are not shown at the
	/// previous scroll offset.
	/// </summary>
	void scrollReset(){
		dragPanelMissionInfo.GetComponent<UIDraggablePanel>().ResetPosition ();
		dragPanelMissionInfo.GetComponent<UIDraggablePanel> ().repositionClipping = true;
	
		dragPanelReward.GetComponent<UIDraggablePanel>().ResetPosition ();
		dragPanelReward.GetComponent<UIDraggablePanel> ().repositionClipping = true;
	}

	/// <summary>
	/// Rebuilds everything from the selected row: text, reward tiles, element counts and the
	/// button's target, label and visibility. It ends by resetting the scroll areas.
	/// </summary>
	private void updateYakataQuestWindow(){
		m_yakata yakata = MasterData.YakataData [YakataSelectId];

		txtMissionTitle.text = yakata.Title;
		txtMissionInfoObject.text = yakata.Info;
		jumpButton.SetActive (false);

		int childCount = yakataQuestMainWindow.transform.Find("RewardFrame/RewardPanel/RewardItem").childCount;
		// Earlier tiles are removed first so repeated refreshes do not stack duplicates under
		// RewardItem.
		for(int i = childCount -1;i >= 0;i--){
			GameObject.Destroy(yakataQuestMainWindow.transform.Find("RewardFrame/RewardPanel/RewardItem").GetChild(i).gameObject);
		}

		bool hasReward = false;
		int rewardNumIndex = 0;
		// A slot whose id is -1 is skipped without advancing rewardNumIndex, so later rewards
		// close the gap. With ids {5, -1, 3, -1, -1, -1}, the tiles go to positions 0 and 1.
		for (int i=0; i<6; i++){
			hasReward = SetRewardItem(rewardNumIndex, yakata.RewardType[i], yakata.RewardId[i]);
			if (hasReward) {
				rewardNumIndex++;
			}
		}
		// Gems and then gil are added after the six typed slots as types 8 and 7, with the amount
		// passed in the id argument.
		if (yakata.RewardGem > 0) {
			SetRewardItem(rewardNumIndex, 8, yakata.RewardGem);
			rewardNumIndex++;
		}
		rewardGilObject.SetActive (false);
		if (yakata.RewardGil > 0) {
			SetRewardItem(rewardNumIndex, 7, yakata.RewardGil);
		}

		int renumIndex = 0;
		// Nonzero elements are packed to the front. With counts {0, 5, 0, 2}, slot 0 shows
		// Element_1 with 5 and slot 1 shows Element_3 with 2. Slot i is hidden before slot
		// renumIndex, which is never greater than i, is shown, so no shown slot is hidden again.
		for (int i=0; i<rewardElementObject.Count; i++){
			rewardElementObject [i].SetActive (false);
			if (yakata.RewardElement [i] > 0) {
				GameObject obj = rewardElementObject [renumIndex];
				obj.SetActive (true);
				obj.transform.Find("ElementIcon").GetComponent<UISprite>().spriteName = string.Format("Element_{0}",(i));
				obj.transform.Find("Num").GetComponent<UILabel>().text = yakata.RewardElement [i].ToString();
				renumIndex ++;

			} 
		}
		bool hasQuestAccept = false;
		bool hasReview = false;
		bool hasSQMKCheck = false;
		// Clear always offers the reward button. For None and GotReward the button stays hidden
		// unless the achieve type sets one of the flags below.
		switch (yakata.Stat) {
		case m_yakata.Status.None:
			buttonMessageObject.gameObject.SetActive(false);
			clearMark.SetActive (false);
			if (yakata.MissionAchieveType == 1) {
				hasQuestAccept = true;
			}
			if (yakata.MissionAchieveType == 17) {
				hasReview = true;
			}
			if (yakata.MissionAchieveType == 18) {
				hasSQMKCheck = true;
			}
			break;
		case m_yakata.Status.Clear:
			clearMark.SetActive (true);
			buttonMessageObject.gameObject.SetActive (true);
			buttonMessageObject.target = this.gameObject;
			buttonMessageObject.functionName = "pushGetReward";
			buttonLabelObject.text = "受け取り";
			buttonSpriteObject.color = Color.white;
			break;
		case m_yakata.Status.GotReward:
			buttonMessageObject.gameObject.SetActive(false);
			clearMark.SetActive (true);
			if (yakata.MissionAchieveType == 1) {
				hasQuestAccept = true;
			}
			break;
		}
		// The flags are applied after the switch, and each one rewrites the same button's target,
		// function name and label.
		if (hasQuestAccept == true) {
			buttonMessageObject.gameObject.SetActive(true);
			buttonMessageObject.target = this.gameObject;
			buttonMessageObject.functionName = "pushJumpQuest";
			buttonLabelObject.text = "出発";
		}
		if (hasReview == true) {
			buttonMessageObject.gameObject.SetActive(true);
			buttonMessageObject.target = this.gameObject;
			buttonMessageObject.functionName = "pushReview";
			buttonLabelObject.text = "閲覧する";
		}
		if (hasSQMKCheck == true) {
			buttonMessageObject.gameObject.SetActive(true);
			buttonMessageObject.target = this.gameObject;
			buttonMessageObject.functionName = "pushSQMKCheck";
			buttonLabelObject.text = "チェックする";
		}
		
		scrollReset ();
	}

	/// <summary>
	/// Returns false and creates nothing when rewardId is -1; otherwise it adds one tile under
	/// RewardItem, named DropItem plus its index, and returns true. Types 1, 2, 4 and 9 use
	/// rewardId as a master-data key; the remaining types show it as an amount.
	/// </summary>
	private bool SetRewardItem(int index, int rewardType, int rewardId){
		bool birthtype = false ;
		if(rewardId==-1){
			return false;
		}
		// The template is inactive, so the clone has to be activated here.
		GameObject rewardItem = (GameObject)Instantiate(rewardItemTemplate);
		rewardItem.SetActive(true);
		rewardItem.transform.parent = yakataQuestMainWindow.transform.Find("RewardFrame/RewardPanel/RewardItem").transform;
		string questUniqueKey = "DropItem" + index;
		rewardItem.name = questUniqueKey;
		
		Vector3 adjustPos = new Vector3(-194.0f,4.0f,-50.0f);
		// The index is split into column and row by the shared side count. With a side count of 3,
		// index 4 lands in column 1 and row 1, offset from the fixed start position.
		int sideNumCounter = index%Menu_QuestScript.QuestRewardItemSetSideNum;
		int heightCounter = index/Menu_QuestScript.QuestRewardItemSetSideNum;
		rewardItem.transform.localPosition = new Vector3(adjustPos.x + Menu_QuestScript.QuestRewardItemIntervalWidth * sideNumCounter,
		                                                 adjustPos.y + Menu_QuestScript.QuestRewardItemIntervalHeight * heightCounter, adjustPos.z);
		rewardItem.transform.localScale = rewardItemTemplate.transform.localScale;

		if(rewardType == 1){ // unit
			m_unit_character charData = MasterData.UnitCharacterData[rewardId];
			rewardItem.transform.Find("Job").gameObject.SetActive(true);
			rewardItem.transform.Find("Job").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
			// The Gid is padded to three digits, so Gid 7 gives Menu_Job_007_0.
			rewardItem.transform.Find("Job").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0",charData.Gid);
			if (birthtype) {
				rewardItem.transform.Find("Job").GetComponent<UISprite>().color = Color.black;
			}
			rewardItem.transform.Find("Item").gameObject.SetActive(false);
			rewardItem.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName(1, rewardId);
			rewardItem.transform.Find("Name").GetComponent<AutoScaleLabel>().setString(charData.Name);
			rewardItem.transform.Find("Text").GetComponent<UILabel>().text = string.Empty;
			rewardItem.transform.Find("dmy2").gameObject.SetActive(false);			
		} else if (rewardType == 2 || rewardType == 4 || rewardType == 9) {
			string iconName = string.Empty;
			string name = string.Empty;
			if(rewardType == 2){
				m_unit_weapon date = MasterData.UnitWeaponData[rewardId];
				iconName = MenuCommon.GetIconSprName(2,rewardId);
				name = date.Name;
			}else if(rewardType == 4){
				m_unit_ability date = MasterData.UnitAbilityData[rewardId];
				iconName = MenuCommon.GetIconSprName(4,rewardId);
				name = date.Name;
			}else if(rewardType == 9){
				m_unit_material date = MasterData.UnitMaterialData[rewardId];
				iconName = MenuCommon.GetIconSprName(9,rewardId);
				name = date.Name;
			}
			rewardItem.transform.Find("Job").gameObject.SetActive(false);
			rewardItem.transform.Find("Item").gameObject.SetActive(true);
			rewardItem.transform.Find("Item").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
			rewardItem.transform.Find("Item").GetComponent<UISprite>().spriteName = iconName;
			rewardItem.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName(rewardType,rewardId);
			rewardItem.transform.Find("Name").GetComponent<AutoScaleLabel>().setString(name);
			rewardItem.transform.Find("Text").GetComponent<UILabel>().text = string.Empty;
			rewardItem.transform.Find("dmy2").gameObject.SetActive(false);
		}else{
			// The Item sprite keeps the template's atlas here, and a type not listed below leaves
			// the name text empty.
			string iconName = string.Empty ;
			string showtext = string.Empty ;
			iconName = MenuCommon.GetIconSprName(rewardType,rewardId);
			if(rewardType == 7){//gil
				showtext = string.Format("{0}ギル", rewardId);
			}else if(rewardType == 8){
				showtext = string.Format("{0}ジェム", rewardId);
			}else if(rewardType == 10){
				showtext = string.Format("メモリア枠+{0}", rewardId);
			}else if(rewardType == 11){
				showtext = string.Format("アイテム枠+{0}", rewardId);
            }
            else if(rewardType == 17) {//スタミナ全回復
                // Splits seconds into hours, minutes and seconds and skips zero parts: 3725 gives
                // 1時間2分5秒, and 3600 gives only 1時間.
                int time = rewardId;
                int hours = time / 3600;
                time -= hours * 3600;
                int minutes = time/60;
                time -= minutes * 60;
                int seconds = time ;
                showtext = "スタミナ回復-";
                if (hours > 0)
                {
                    showtext = showtext + string.Format("{0}時間", hours);
                }
                if (minutes > 0)
                {
                    showtext = showtext + string.Format("{0}分", minutes);
                }
                if (seconds > 0)
                {
                    showtext = showtext + string.Format("{0}秒", seconds);
                }
            }
            else if (rewardType == 18)
            {//報酬受取全回復
                // Same split as type 17, but with a different prefix.
                int time = rewardId;
                int hours = time / 3600;
                time -= hours * 3600;
                int minutes = time / 60;
                time -= minutes * 60;
                int seconds = time;
                showtext = "報酬回収-";
                if (hours > 0)
                {
                    showtext = showtext + string.Format("{0}時間", hours);
                }
                if (minutes > 0)
                {
                    showtext = showtext + string.Format("{0}分", minutes);
                }
                if (seconds > 0)
                {
                    showtext = showtext + string.Format("{0}秒", seconds);
                }
            }
			else if(rewardType == 19){//フレンド枠
				showtext = string.Format("フレンド枠+{0}", rewardId);
			}
			else if(rewardType == 16){//EP
				showtext = string.Format("eP+{0}", rewardId);
			} else if (rewardType == 20) {
				showtext = string.Format ("クポの実{0}個", rewardId);
			}
			rewardItem.transform.Find("Job").gameObject.SetActive(false);
			rewardItem.transform.Find("Item").gameObject.SetActive(true);
			rewardItem.transform.Find("Item").GetComponent<UISprite>().spriteName = iconName;
			rewardItem.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName(rewardType,rewardId);
			rewardItem.transform.Find("Name").GetComponent<AutoScaleLabel>().setString(showtext);
			rewardItem.transform.Find("Text").GetComponent<UILabel>().text = string.Empty;
			rewardItem.transform.Find("dmy2").gameObject.SetActive(false);
		}
		return true;
	}
}
