/*
 * Holds the record for one candidate guest (GuestInfo) and the menu body that lists guests as
 * plates and passes the chosen one on. dispGuestSelectFirst and dispGuestSelect set up the menu
 * chrome, then either start a Guest_getGuestUser fetch or redraw the cached guestList through
 * SetGuestList. SetGuestList reuses or creates plates and calls setData on each one. A plate tap
 * sets the static selectIndex. Update then copies that guest into the static Guest properties and
 * either opens the party menu or goes back, depending on which display method was used.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Per-guest data shown on a plate. reader is the lead character, and code reading items skips null
/// entries.
/// </summary>
public class GuestInfo
{
	public uint uid;
	public string name;
	public int rank;
	public DateTime date;
	public bool is_friend;
	public bool is_enable;
	public bool is_first_bonus;
	public bool is_first_bonus_endless;
	public bool is_enable_endless; //エンドレス兵器変容
	public bool is_endless_ura; //エンドレス裏兵器変容フラグ
	public int endless_floor; //エンドレス到達階フラグ
	public u_character reader;
	public List<u_item> items;
	public int gilgamesh_skill; //＝ギルガメッシュの固有倍化スキルID、＝-1以外なら倍化スキルで計算
	public bool is_official;	//公式団部隊の可否
	/// <summary>
	/// Looked up in MasterData.PlayerTitle. An id with no entry hides the title label.
	/// </summary>
	public int title_id; //プレイヤー称号ID
}

public class Menu_GuestSelectScript : BodyMenuBase
{
	//objキャッシュ自身
	private static GameObject menuGuestSelectScriptObject;
	
	public static GameObject MenuGuestSelectScriptObject
	{
		get{return menuGuestSelectScriptObject;}
	}

	/// <summary>
	/// When true, the display methods redraw the cached guestList instead of fetching. Awake and
	/// ReloadInit clear it.
	/// </summary>
	private static bool isAlreadyLoadedGuest = false;
    public static bool IsAlreadyLoadedGuest
    {
        get { return Menu_GuestSelectScript.isAlreadyLoadedGuest; }
        set { Menu_GuestSelectScript.isAlreadyLoadedGuest = value; }
    }

	public GameObject plateTemplate;
	public Transform  plateBox;

	Guest_getGuestUser	getGuest;
	public BodyCommonDraggableSetting dragPanel;

	/// <summary>
	/// Replaced by SetGuestList. Plate i shows entry i, and selectIndex indexes into this list.
	/// </summary>
	private List<GuestInfo> guestList;

	/// <summary>
	/// Plate pool. It only grows, and any plates beyond the current guest count stay hidden.
	/// </summary>
	private List<GameObject> itemList;



    public List<GuestInfo> GuestList
    {
		get { return guestList; }
	}

	/// <summary>
	/// The selected guest's data, filled by Update and cleared by guestDataInit.
	/// </summary>
	public static int GuestEnableDay { get; set; }
	public static string GuestName { get; set; }
	public static uint GuestUserID { get; set; }
	public static int GuestUserRank { get; set; }
	public static u_character GuestCharacterData { get; set; }
	public static List<u_item> GuestItem { get; set; }
	public static bool IsGuestFriend { get; set; }	
	public static int GuestCharacterMasterySkill { get; set; }
	public static int GuestTitle { get; set; }

	/// <summary>
	/// -1 means no pending selection. A plate tap sets it, and Update resets it once handled.
	/// </summary>
	public static int selectIndex = -1;
	public static bool updateCharacter = false;

	public static List<u_item> GuestItemDisplay { get; set; }

	/// <summary>
	/// Set by whichever display method ran last. True means dispGuestSelectFirst.
	/// </summary>
	bool isFirst = false;
	public bool IsFirst{ get{ return isFirst; } }

	// Use this for initialization
	void Awake()
	{
		//bodyオブジェ初期化
		isAlreadyLoadedGuest = false;

		// Static handle to this menu. A later Awake replaces it.
		menuGuestSelectScriptObject = this.gameObject;

        this.guestList = new List<GuestInfo>();
        this.itemList = new List<GameObject>();

		selectIndex = -1;

        // Binds the drag panel to the shared main-menu scroll bar.
        dragPanel.gameObject.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		GuestItemDisplay = new List<u_item>();
		guestDataInit();
	}

	void Update(){
		// Saves the scroll position under "guest_select" every frame, except while a load is
		// pending or the scene is changing. SetGuestList restores it from the same key.
		if(dragPanel.IsScrollLoadWaiting == false && MainMenuScript.BodySceneChangeFlag == false){
			dragPanel.saveScroll("guest_select");
		}
		// The AlreadyChanged guard stops a selection from being handled twice. A selection that
		// arrives while the flag is set stays pending until the flag clears.
		if(selectIndex >= 0){
			//通信中じゃなければ
			if (LongtapGuest.AlreadyChanged == false)
			{
				LongtapGuest.AlreadyChanged = true;
				
				//ゲスト情報を格納しておく
				Menu_GuestSelectScript.GuestUserRank = guestList[selectIndex].rank;
				Menu_GuestSelectScript.GuestUserID = guestList[selectIndex].uid;
				Menu_GuestSelectScript.GuestName = guestList[selectIndex].name;
				Menu_GuestSelectScript.GuestCharacterData = guestList[selectIndex].reader;
				Menu_GuestSelectScript.GuestCharacterMasterySkill = guestList[selectIndex].gilgamesh_skill;
				Menu_GuestSelectScript.GuestTitle = guestList[selectIndex].title_id;
				// Both lists get their own u_item objects built from the guest's items, with null
				// entries dropped, so the two lists share no item instances.
				Menu_GuestSelectScript.GuestItem = new List<u_item>();
				for (int j = 0; j < guestList[selectIndex].items.Count; j++) {
					
					//shallowCopy
					if (guestList[selectIndex].items[j] == null) continue;
					Menu_GuestSelectScript.GuestItem.Add(new u_item(guestList[selectIndex].items[j]));
				}
				Menu_GuestSelectScript.IsGuestFriend = guestList[selectIndex].is_friend;

				Menu_GuestSelectScript.GuestItemDisplay = new List<u_item>();
				for (int j = 0; j < guestList[selectIndex].items.Count; j++) {
					
					if (guestList[selectIndex].items[j] == null) continue;
					Menu_GuestSelectScript.GuestItemDisplay.Add(new u_item(guestList[selectIndex].items[j]));
				}
				SoundDrv.PlaySe("se1001");

				selectIndex = -1;

				// [CATALOG] カタログ画面で使用するため、ゲストデータ切り替え時はパーティー画面ロードを行わない
				if ( Menu_PartyScript.IsFirstGuestSelect == true ) {
					MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setStartingQuestMenu", null, false, true, false, false);
					MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
				}
				else {
					MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButtonNoSE();
				}

			}	
		}
	}

	/// <summary>
	/// Destroys every plate and empties both lists, so the next display call fetches guests again
	/// and builds new plates.
	/// </summary>
	public void ReloadInit(){
		isAlreadyLoadedGuest = false;

		int count = plateBox.childCount;
		for (int i=(count-1); i >=0  ;i--) {
			Destroy(plateBox.GetChild(i).gameObject);
			
		} // end for i

        if (this.guestList == null)
        {
            this.guestList = new List<GuestInfo>();
        }
        else
        {
            this.guestList.Clear();
        }

        if (this.itemList == null)
        {
            this.itemList = new List<GameObject>();
        }
        else
        {
            this.itemList.Clear();
        }
		selectIndex= -1;

	}

	//ゲスト関連のデータを初期化
	public static void guestDataInit()
	{
		Menu_GuestSelectScript.GuestName = string.Empty;
		Menu_GuestSelectScript.GuestUserID = 0;
		Menu_GuestSelectScript.GuestUserRank = 0;
		Menu_GuestSelectScript.GuestCharacterData = null;
		Menu_GuestSelectScript.GuestItem = null;
		Menu_GuestSelectScript.IsGuestFriend = false;
		Menu_GuestSelectScript.GuestItemDisplay = null;
		Menu_GuestSelectScript.GuestCharacterMasterySkill = -1;
		Menu_GuestSelectScript.GuestTitle = 0;
	}


	//Body用オブジェクト初期化（必須）
	public override GameObject Initialize()
	{
		return this.gameObject;
	}
	
	//選択クエストのゲストを表示
	public void dispGuestSelectFirst()
	{		
		isFirst = true;

		Utility.Log("ゲスト選択.");
		MainMenuScript.isQuestBonus = true;
		
		LongtapGuest.AlreadyChanged = false;
		guestDataInit();
		MainMenuScript.changeCategory (MenuCommon.MenuType.Party);
		// The tutorial layout leaves out the guest reload button.
		if ( MainMenuScript.IsTutorial == true )
		{
			MainMenuScript.setUI(MenuCommon.UI.Categorie
			                     | MenuCommon.UI.ReturnButton
								 | MenuCommon.UI.ScrollActivity
								 | MenuCommon.UI.ScrollBar,
			                     MenuCommon.UI2.None);
		}
		else
		{
			MainMenuScript.setUI(MenuCommon.UI.Categorie
						 | MenuCommon.UI.ReturnButton
						 | MenuCommon.UI.ScrollActivity
						 | MenuCommon.UI.ScrollBar
						 | MenuCommon.UI.GuestReloadButton, MenuCommon.UI2.None);
		}
		
		MainMenuScript.setSubCategoryName ("ゲスト選択", false);
		MainMenuScript.updateMaterialWindow (MenuCommon.ActivityTextDataDict [6]);
		this.dragPanel.changeDispDetail(false);
		MainMenuScript.setScrollBarLength(this.dragPanel);

		Menu_PartyScript.IsFirstGuestSelect = true;

		//外部の引き継ぎ値を初期化
		for(int i=0;i< itemList.Count;i++)
		{
			itemList[i].SetActive(false);
		}
		selectIndex= -1;

		//取得済みだったら情報再取得させない
		if(isAlreadyLoadedGuest == false)
		{
			//ここでインジゲータと入力マスクを開始する
			MainMenuScript.dispMenuInputMask();
			Menu_DownloadingScript.startIndicator();
			GameObject getGuestObj = new GameObject("guestApiObj");
			getGuest = (Guest_getGuestUser)getGuestObj.AddComponent(typeof(Guest_getGuestUser));
			getGuest.startGetGuest(this, Menu_QuestScript.SelectMapID, Menu_QuestScript.SelectQuestID, MainMenuScript.IsTutorial);
		}
		else
		{
			this.SetGuestList(guestList);

			//スクロールリセット
			this.dragPanel.transform.localPosition = Vector3.zero;
			this.dragPanel.clippingReset();
		}
	}
	
	//ゲスト選択画面の表示のみ
	public void dispGuestSelect()
	{
		isFirst = false;

		Utility.Log("ゲスト選択.");
		MainMenuScript.isQuestBonus = true;
		
		LongtapGuest.AlreadyChanged = false;
		MainMenuScript.changeCategory (MenuCommon.MenuType.Party);
		if ( MainMenuScript.IsTutorial == true )
		{
			MainMenuScript.setUI(MenuCommon.UI.Categorie
			                     | MenuCommon.UI.ReturnButton
			                     | MenuCommon.UI.ScrollActivity
			                     | MenuCommon.UI.ScrollBar,
			                     MenuCommon.UI2.None);
		}
		else
		{
			MainMenuScript.setUI(MenuCommon.UI.Categorie
						 | MenuCommon.UI.ReturnButton
						 | MenuCommon.UI.ScrollActivity
						 | MenuCommon.UI.ScrollBar
						 | MenuCommon.UI.GuestReloadButton, MenuCommon.UI2.None);
		}
		
		MainMenuScript.setSubCategoryName ("ゲスト選択", false);
		MainMenuScript.updateMaterialWindow (MenuCommon.ActivityTextDataDict [6]);
		this.dragPanel.changeDispDetail(false);
		MainMenuScript.setScrollBarLength(this.dragPanel);

		Menu_PartyScript.IsFirstGuestSelect = false;

		//外部の引き継ぎ値を初期化
		for(int i=0;i< itemList.Count;i++)
		{
			itemList[i].SetActive(false);
		}
		selectIndex= -1;

		//取得済みだったら情報再取得させない
		if(isAlreadyLoadedGuest == false)
		{
			//ここでインジゲータと入力マスクを開始する
			MainMenuScript.dispMenuInputMask();
			Menu_DownloadingScript.startIndicator();
			GameObject getGuestObj = new GameObject("guestApiObj");
			getGuest = (Guest_getGuestUser)getGuestObj.AddComponent(typeof(Guest_getGuestUser));
			getGuest.startGetGuest(this, Menu_QuestScript.SelectMapID, Menu_QuestScript.SelectQuestID, MainMenuScript.IsTutorial);
		}
		else
		{
			this.SetGuestList(guestList);

			//スクロールリセット
			this.dragPanel.transform.localPosition = Vector3.zero;
			this.dragPanel.clippingReset();
		}
	}

	/// <summary>
	/// Takes ownership of list and lays out one plate per entry, top to bottom.
	/// </summary>
	public void SetGuestList(List<GuestInfo> list)
  	{
		this.guestList = list;

		for(int i=0; i<itemList.Count; ++i)
		{
			itemList[i].SetActive(false);
		}

		//チュートリアルのゲスト配置確認なら、5番目で巻き戻し
		if (MainMenuScript.IsTutorial && (MenuCommon.Tutorial2.Progress == 6 ||
		   								  MenuCommon.Tutorial2.Progress == 7)) {
			TutorialCommon.SetContinue(5);
		}

		int index = 0;
		for(int i=0; i<guestList.Count; ++i)
		{
			Utility.Log(guestList[i].date);
			GameObject item;
			
			// Reuses the pooled plate at this index when there is one, and otherwise instantiates
			// a new plate from the template.
			if( index < itemList.Count )
			{
				item = itemList[index];
			}
			else
			{
				//マスターから配置データ部分の複製
				item = (GameObject)GameObject.Instantiate(plateTemplate);
				itemList.Add(item);
			}
			//親を設定
			item.transform.parent = plateBox;
			item.name = "GuestItem" + i.ToString();
			//位置設定
			Vector3  pos = ItemBasePosition;
			// y = 90 + (-130 × index), e.g. index 2 sits at -170.
			item.transform.localPosition = new Vector3(pos.x, pos.y + (ItemSetOffsetHeight * index) , pos.z);
			item.transform.localScale = plateTemplate.transform.localScale;
			Guest_GuestDragContents comp = item.GetComponent<Guest_GuestDragContents>();
			comp.setData(guestList[i], i);
			
			item.SetActive(true);
			++index;
		}		

		this.dragPanel.loadScrollLater("guest_select", 2);
       
        Utility.Log("ゲスト情報設定完了");
    }

	/// <summary>
	/// Local position of the first plate. Each later plate is moved by ItemSetOffsetHeight.
	/// </summary>
	public static readonly Vector3 ItemBasePosition = new Vector3(0, 90, 0);
	public static readonly float   ItemSetOffsetHeight = -130;
}
