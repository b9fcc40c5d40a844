/*
 * Runs the result screen shown after leaving a dungeon. Start creates a Dungeon_clear component
 * and hands it this object, and the results arrive through finishClearProc, which stores them and
 * shows the item page. selectNextButton, also bound to Escape, moves through the pages in order:
 * items, gysahl, party, then missions if any were cleared, and finally back to the menu. Escape is
 * ignored while either mask is shown, and it closes an open item detail before it changes pages.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChocoboResult : MonoBehaviour {
	public UILabel clearTypeTitle;
	public UILabel dungeonTitle;
	public UILabel floorLabel;

	public GameObject getItemObj;
	public ChocoboGetItem getItemView;
	public ChocoboGetGysahl getGysahlView;
	public ChocoboMemberStatus memberView;
	public GameObject maskObj;
	public GameObject maskAlphaObj;
	public ChocoboMissionWindow missionView;
	public GameObject itemDetailObj;
	public DetailItemData itemDetailData;

	private List<u_item> getItem;
	private List<u_stock> getScrip;
	private int getGil;
	private int[] getElement;
	private List<u_character> getGysahl;
	private u_character[] resultMember;
	private List<int> clearMission;
	private int playDifficult;
	private bool isBackingMenu;

	void Awake() {
		this.isBackingMenu = false;
		this.maskAlphaObj.SetActive(false);
	}

	void Update() {
		// Back input is ignored while maskObj or maskAlphaObj is active.
		if (UnityEngine.Input.GetKeyDown(KeyCode.Escape) && ( ! this.maskAlphaObj.activeSelf ) && !this.maskObj.activeSelf) {
			// 戻る
			if (this.itemDetailObj.activeSelf) {
				closeDetail();
			} else {
				selectNextButton();
			}
		}
	}

	void Start() {
		// クリア表示
		GameObject dungeonClearApi = new GameObject("dungeon_clear_apiobj");
		Dungeon_clear apiDungeonClear = dungeonClearApi.AddComponent<Dungeon_clear>();
		apiDungeonClear.start(this);
	}
	
	public void finishClearProc(string title, int user_floor, List<u_item> get_item, List<u_stock> get_scrip, int get_gil, int[] get_element, List<u_character> get_gysahl,
	                       u_character[] party, List<int> clear_mission, int difficult) {
		this.getItem = get_item;
		this.getScrip = get_scrip;
		this.getGil = get_gil;
		this.getElement = get_element;
		this.getGysahl = get_gysahl;
		this.resultMember = party;
		this.clearMission = clear_mission;
		this.playDifficult = difficult;

		// The title depends on ChocoboCommon.IsUseTeleport: a return-by-teleport title or a
		// dungeon-clear title.
		this.clearTypeTitle.text = ChocoboCommon.IsUseTeleport ? "帰還" : "ダンジョンクリア";
		this.dungeonTitle.text = title;
		this.floorLabel.text = user_floor.ToString();
		
		this.getItemObj.SetActive(true);
		
		this.getItemView.setList(this.getItem, this.getScrip, this.getGil, this.getElement);
	}

	public void setMask(bool enable) {
		this.maskObj.SetActive(enable);
	}

	/// <summary>
	/// The first active page in this order decides the step. getItemObj stays on for the gysahl
	/// page and is turned off from the party page onward.
	/// </summary>
	void selectNextButton() {
		if (this.getItemView.gameObject.activeSelf) {
			SoundDrv.PlaySe ( "se1001" );
			this.getItemObj.SetActive(true);
			this.getItemView.gameObject.SetActive(false);
			this.getGysahlView.setList(this.getGysahl);
		} else if (this.getGysahlView.gameObject.activeSelf) {
			SoundDrv.PlaySe ( "se1001" );
			this.getItemObj.SetActive(false);
			this.getGysahlView.gameObject.SetActive(false);
			this.memberView.Initialize(this.resultMember);
		} else if (this.memberView.gameObject.activeSelf) {
			SoundDrv.PlaySe ( "se1001" );
			// The mission page appears only when missions were cleared; otherwise the screen goes
			// straight back to the menu. clearMission must be set by then.
			if (this.clearMission.Count > 0) {
				this.getItemObj.SetActive(false);
				this.memberView.gameObject.SetActive(false);
				
				this.missionView.setClearChocoboMission(this.clearMission, this.playDifficult);
			} else {
				this.maskAlphaObj.SetActive(true);
				this.backToMenu();
			}
		} else if (this.missionView.gameObject.activeSelf) {
			SoundDrv.PlaySe ( "se1001" );
			this.maskAlphaObj.SetActive(true);
			this.backToMenu();
		}
	}

	/// <summary>
	/// 脱出結果画面からメニューに戻る。
	/// 強化、合成から戻る場合など、本来2回Menu(LoadLevel)するはずが、
	/// ここでしないとMenuBase.OnEnableで画面を塗りつぶしてしまい、
	/// メニューが表示されないので。
	/// </summary>
	public void backToMenu() {
		// isBackingMenu is never reset here, so repeated calls while loading start the menu
		// transition only once.
		if(!this.isBackingMenu){
			this.isBackingMenu = true;
			this.maskAlphaObj.SetActive(true);
			Resources.UnloadUnusedAssets();

			// ここでリセットせずに一回戻ったら再度入るときにパーティが引き継がれてしまう対応。
			Menu_PartyScript.ReturnFixParty();

			SeqList.MainMenu.EntryLoading();
		}
	}

	//詳細を表示する
	public void dispDetail(u_item data){
		//アイテム詳細を開く。
		itemDetailObj.SetActive ( true);
		itemDetailData.dispDetailData (data, false, null, DetailItemData.ButtonType.None, string.Empty, string.Empty, true, true, false );
	}
	public void dispDetail(u_stock data){
		//アイテム詳細を開く。
		itemDetailObj.SetActive ( true);
		itemDetailData.dispDetailData (data);
	}
	void closeDetail(){
		itemDetailObj.SetActive ( false);
	}
}
