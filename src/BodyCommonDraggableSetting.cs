/*
 * Turns an NGUI panel into a vertically scrolling, soft-clipped list area that fills the space
 * between a top-left and a bottom-right menu anchor, and remembers scroll positions by keyword in
 * one static dictionary shared by every instance. Start picks the anchors from the current display
 * flags and sizes the clip rectangle between them. It sets up dragging, creates a child
 * BoxCollider with UIDragPanelContents once, and applies the rectangle through clippingReset; each
 * changeDisp method sets flags and runs Start again. Each LateUpdate re-centres the collider on
 * the clip range and activates only the children of listParentObject inside the visible band. It
 * then either finishes a pending delayed scroll load or auto-saves the current ratio under
 * scrollSaveKeyword.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//コンテンツドラッグ設定
public class BodyCommonDraggableSetting : MonoBehaviour {
	
	/// <summary>
	/// Keyed by scroll keyword and static, so a saved ratio outlives the panel that wrote it and
	/// any instance using the same key reads and overwrites the same entry.
	/// </summary>
	static private Dictionary<string, float> scrollDictionary = new Dictionary<string, float>();

	private UIPanel uiPanel;
	private UIDraggablePanel uiDraggablePanel;

	private Vector2 clippingSize;
	private Vector2 clippingCenter;
	private Vector2 clippingSoftness;

	private Vector4 clipRange;
	
	/// <summary>
	/// Created only on the first Start; later Start calls reuse it and only refresh its size.
	/// </summary>
	private GameObject scrollHitObject;

	//外部参照データ
	public GameObject listParentObject;		//制御対象となるリスト要素ゲームオブジェクトを指定（ReClippingLate用）
 	/// <summary>
 	/// When null or empty, the parameterless save and load methods do not touch the dictionary, and
 	/// loadScroll() sets the bar to 0.
 	/// </summary>
 	public string scrollSaveKeyword;		//スクロールの位置を保存するキーワード
	public bool isOffline;
	/// <summary>
	/// Children in this list are activated by LateUpdate whatever their position.
	/// </summary>
	public List<GameObject> disableExceptObject = new List<GameObject>();	//制御対象外のオブジェクトリスト
	public bool autoScrollSaveEnable = true;//自動スクロール位置保存
	
	//内部データ
	private bool isDetailDispFlag = false;
	private bool isFilterlDispFlag = false;
	private bool isFilterlAllDispFlag = false;
	private bool isPremiumInfoDispFlag = false;
	private bool isEquipDispFlag = false;
	private bool isTabDispFlag = false;
	
	//遅延スクロール処理
	private bool isScrollLoadWaiting = false;
	/// <summary>
	/// Pending delayed-load state, filled by loadScrollLater and used up by LateUpdate once the
	/// count reaches 0.
	/// </summary>
	private int scrollLoadWaitFrame;
	private string scrollLoadWaitKey;
	private float scrollLoadWaitRatio;

	private bool isAlreadyInit = false;

	//外部参照用プロパティ

	public Vector2 ClippingSize	{	get { return clippingSize; }	}
	public bool IsDetailDispFlag{	get { return isDetailDispFlag; }	}
	public bool IsFilterlDispFlag{	get { return isFilterlDispFlag; }	}
	public bool IsFilterlAllDispFlag{	get { return isFilterlAllDispFlag; }	}
	public bool IsPremiumInfoDispFlag{	get { return isPremiumInfoDispFlag; }	}
	public bool IsEquipDispFlag{	get { return isEquipDispFlag; }	}
	public bool IsTabDispFlag{	get { return isTabDispFlag; }	}
	public bool IsScrollLoadWaiting{get { return isScrollLoadWaiting; }	}
	public bool IsAlreadyInit{get { return isAlreadyInit; }}

	//--------------------------------------------------
	// 初期化
	//--------------------------------------------------

	void Start()
	{
		uiPanel = gameObject.GetComponent<UIPanel>();
		uiPanel.clipping = UIDrawCall.Clipping.SoftClip;

		//基準となるメニュー座標--------------------
		Vector3 menuRB;
		// Only the online path takes the premium bottom-right anchor; offline always uses
		// menuBodyBR.
		if(!isOffline)
		{
			if(isPremiumInfoDispFlag){
				menuRB = MainMenuScript.MenuBodyBR_PremiumInfo.transform.parent.localPosition + MainMenuScript.MenuBodyBR_PremiumInfo.transform.localPosition;	
			}else{
				menuRB = MainMenuScript.MenuBodyBR.transform.parent.localPosition + MainMenuScript.MenuBodyBR.transform.localPosition;	
			}
		}
		else
		{
			menuRB = MainMenuScriptOffline.mainMenuOffline.menuBodyBR.transform.parent.localPosition + MainMenuScriptOffline.mainMenuOffline.menuBodyBR.transform.localPosition;	
		}
		Vector3 menuLT;
		if(!isOffline)
		{
			// The first true flag wins, in the order detail, filter, equip, tab. The all-filter
			// anchor is reachable only when isFilterlDispFlag is also true.
			if (isDetailDispFlag) {
				menuLT = MainMenuScript.MenuBodyTL_DetailMask.transform.parent.localPosition + MainMenuScript.MenuBodyTL_DetailMask.transform.localPosition;	
			} else if (isFilterlDispFlag) {
				//渡された引数がメニューのによって表示する
				if (isFilterlAllDispFlag) {
					menuLT = MainMenuScript.MenuBodyTL_FilterAllMask.transform.parent.localPosition + MainMenuScript.MenuBodyTL_FilterAllMask.transform.localPosition;	
				} else {
					menuLT = MainMenuScript.MenuBodyTL_FilterMask.transform.parent.localPosition + MainMenuScript.MenuBodyTL_FilterMask.transform.localPosition;	
				}
			} else if (isEquipDispFlag) {
				menuLT = MainMenuScript.MenuBodyTL_EquipMask.transform.parent.localPosition + MainMenuScript.MenuBodyTL_EquipMask.transform.localPosition;	
			} else if (isTabDispFlag) {
				menuLT = MainMenuScript.MenuBodyTL_TabMask.transform.parent.localPosition + MainMenuScript.MenuBodyTL_TabMask.transform.localPosition;	
			} else {
				menuLT = MainMenuScript.MenuBodyTL.transform.parent.localPosition + MainMenuScript.MenuBodyTL.transform.localPosition;	
			}
		}
		else
		{
			// Offline ignores the detail, equip and tab flags and falls back to menuBodyTL.
			if (isFilterlDispFlag) {
				//渡された引数がメニューのによって表示する
				if (isFilterlAllDispFlag) {
					menuLT = MainMenuScriptOffline.mainMenuOffline.menuBodyTL_FilterAllMask.transform.parent.localPosition + MainMenuScriptOffline.mainMenuOffline.menuBodyTL_FilterAllMask.transform.localPosition;	
				} else {
					menuLT = MainMenuScriptOffline.mainMenuOffline.menuBodyTL_FilterMask.transform.parent.localPosition + MainMenuScriptOffline.mainMenuOffline.menuBodyTL_FilterMask.transform.localPosition;	
				}
			} else {
				menuLT = MainMenuScriptOffline.mainMenuOffline.menuBodyTL.transform.parent.localPosition + MainMenuScriptOffline.mainMenuOffline.menuBodyTL.transform.localPosition;	
			}
		}

		//クリッピング初期設定値--------------------
		
		//パネルクリッピング設定値
		clippingSize = new Vector2(menuRB.x - menuLT.x, menuLT.y - menuRB.y);		
		// With menuLT (-320, 400) and menuRB (320, -500), clippingSize is (640, 900) and the
		// centre y is 400 - 450 = -50. The centre x is always 0, so the area sits horizontally
		// centred on the panel.
		clippingCenter = new Vector2(0, menuLT.y - (clippingSize.y / 2));
		// Softens only the top and bottom edges, by 15 units.
		clippingSoftness = new Vector2 (0, 15);

		//スクロール設定
		uiDraggablePanel = gameObject.GetComponent<UIDraggablePanel>();
		// A zero x and z in the drag scale limit dragging to the vertical axis.
		uiDraggablePanel.scale = new Vector3(0,1,0);
		uiDraggablePanel.dragEffect = UIDraggablePanel.DragEffect.Momentum;	
		uiDraggablePanel.disableDragIfFits = true;
		uiDraggablePanel.momentumAmount = 50;

		Utility.Log("clippingSize" + clippingSize);
		Utility.Log("clippingCenter" + clippingCenter);
		Utility.Log("clippingSoftness" + clippingSoftness);

		//ドラッグ判定当たり判定追加
		if (scrollHitObject == null) {
			scrollHitObject = new GameObject ();
			scrollHitObject.name = "Body Menu Collider";
			scrollHitObject.transform.parent = gameObject.transform;
			scrollHitObject.transform.localPosition = Vector3.zero;
			scrollHitObject.transform.localScale = Vector3.one;

			BoxCollider bcol = scrollHitObject.AddComponent<BoxCollider> ();
			bcol.center = new Vector3 (clippingCenter.x, clippingCenter.y, 0);
			bcol.size = new Vector3 (clippingSize.x, clippingSize.y, 0);

			UIDragPanelContents uiDrag = scrollHitObject.AddComponent<UIDragPanelContents> ();
			uiDrag.draggablePanel = uiDraggablePanel;
		}
		// Runs on every Start because a display change can change clippingSize.
		scrollHitObject.GetComponent<BoxCollider> ().size = new Vector3 (clippingSize.x, clippingSize.y, 0);

		// clippingReset uses uiPanel, uiDraggablePanel and scrollHitObject, so it must come after
		// all three are set.
		clippingReset();

		uiDraggablePanel.disableDragIfFits = true;

		// クリッピング処理
		clipRange = uiPanel.clipRange;

		// Set after the first full run and never cleared.
		isAlreadyInit = true;
	}
	
	//--------------------------------------------------
	// 更新
	//--------------------------------------------------

	void LateUpdate()
	{

		// Keeps the drag collider on the current clip range as the panel moves while scrolling.
		scrollHitObject.GetComponent<BoxCollider>().center = new Vector3(uiPanel.clipRange.x, uiPanel.clipRange.y, 0);

		if (listParentObject != null) {
			int childCount = listParentObject.transform.childCount;
			// Visible band is the clip centre y plus or minus clipRange.z; both ends are
			// inclusive.
			float CPTop = uiPanel.clipRange.y + uiPanel.clipRange.z;
			float CPBottom = uiPanel.clipRange.y - uiPanel.clipRange.z;

			for (int c = 0; c < childCount; c++) {
				Transform child = listParentObject.transform.GetChild (c);

				//制御除外対象リストにあったら強制的に表示を行う
				if (disableExceptObject.Contains(child.gameObject)) {
					child.gameObject.SetActive (true);
					continue;
				}

				if (child.localPosition.y <= CPTop) {
					if (child.localPosition.y >= CPBottom) {
						//範囲内にある時は表示
						child.gameObject.SetActive (true);
						continue;
					}
				}

				//範囲外は非表示
				child.gameObject.SetActive (false);
			} 

		}

		//スクロールバー描画遅れ対策用の遅延ロード処理
		if (isScrollLoadWaiting) {
			// With wait_frame 2, the first LateUpdate leaves 1 and the second reaches 0 and
			// applies the ratio. A value of 0 or less applies on the next LateUpdate.
			scrollLoadWaitFrame--;
			if (scrollLoadWaitFrame <= 0) {
				isScrollLoadWaiting = false;
				setScroll (scrollLoadWaitRatio);

				//保存情報のある場合は保存情報を修正
				if (scrollDictionary.ContainsKey (scrollLoadWaitKey)) {
					saveScroll (scrollLoadWaitKey, scrollLoadWaitRatio);
				}
				Utility.Log("scroll late load - " + scrollLoadWaitKey + ":" + scrollLoadWaitRatio);
			}
		}
		//自動スクロール位置保存がある場合は常に保存
		else if(!isOffline)
		{
			if (autoScrollSaveEnable && !MainMenuScript.BodySceneChangeFlag) {
				saveScroll ();
			}
		}
		else
		{
			if (autoScrollSaveEnable && !MainMenuScriptOffline.mainMenuOffline.BodySceneChangeFlag) {
				saveScroll ();
			}
		}

	}

	//--------------------------------------------------
	// クリッピング設定
	//--------------------------------------------------

	public void clippingReset()
	{
		// Restores the clip rectangle computed in Start, puts the collider back at its centre,
		// then resets the draggable panel's position.
		uiPanel.clipRange = new Vector4 (clippingCenter.x, clippingCenter.y, clippingSize.x, clippingSize.y);
		uiPanel.clipSoftness = clippingSoftness;
		scrollHitObject.GetComponent<BoxCollider> ().center = new Vector3 (clippingCenter.x, clippingCenter.y, 0);

		uiDraggablePanel.ResetPosition ();
		uiDraggablePanel.repositionClipping = true;
	}

	public void clippingReset(Vector2 size_ofset, Vector2 center_ofset)
	{
		// Offsets add to the base values. For example, size_ofset (0, -100) makes the clip area
		// 100 units shorter around a centre moved by center_ofset.
		uiPanel.clipRange = new Vector4 (clippingCenter.x + center_ofset.x, clippingCenter.y + center_ofset.y, clippingSize.x + size_ofset.x, clippingSize.y + size_ofset.y);
		uiPanel.clipSoftness = clippingSoftness;
		// The collider keeps the un-offset centre here; the next LateUpdate moves it to the offset
		// clip range.
		scrollHitObject.GetComponent<BoxCollider> ().center = new Vector3 (clippingCenter.x, clippingCenter.y, 0);

		uiDraggablePanel.ResetPosition ();
		uiDraggablePanel.repositionClipping = true;
	}

	//--------------------------------------------------
	// 各メニュー表示切替
	//--------------------------------------------------

	public void changeDispDetail(bool flag)
	{
		// Each display switch clears the other mode flags and reruns Start to recompute the clip
		// area from the newly chosen anchors.
		isDetailDispFlag = flag;
		isFilterlDispFlag = false;
		isFilterlAllDispFlag = false;
		isEquipDispFlag = false;
		isTabDispFlag = false;
		Start ();
	}
	public void changeDispFilter(bool flag)
	{
		// isFilterlAllDispFlag is left as it was, so an all-filter choice carries over to the next
		// filter display.
		isFilterlDispFlag = flag;
		isDetailDispFlag = false;
		isEquipDispFlag = false;
		isTabDispFlag = false;
		Start ();
	}
	
	public void changeDispAllFilter(bool flag)
	{
		// isFilterlDispFlag is not changed here, and Start uses the all-filter anchor only when
		// that flag is true.
		isFilterlAllDispFlag = flag;
		isDetailDispFlag = false;
		isEquipDispFlag = false;
		isTabDispFlag = false;
		Start ();
	}

	public void changeDispEquip(bool flag)
	{
		isEquipDispFlag = flag;
		isDetailDispFlag = false;
		isFilterlDispFlag = false;
		isFilterlAllDispFlag = false;
		isTabDispFlag = false;
		Start ();
	}
	
	public void changeDispTab(bool flag)
	{
		isTabDispFlag = flag;
		isDetailDispFlag = false;
		isFilterlDispFlag = false;
		isFilterlAllDispFlag = false;
		isEquipDispFlag = false;
		Start ();
	}
	
	public void changeDispPremiumInfo(bool flag)
	{
		// Independent of the other modes, so no other flag is cleared.
		isPremiumInfoDispFlag = flag;
		Start ();
	}
	//--------------------------------------------------
	// スクロール操作
	//--------------------------------------------------

	public float getScrollRatio()
	{
		//位置を保存
		if (uiDraggablePanel.verticalScrollBar != null) {
			return uiDraggablePanel.verticalScrollBar.scrollValue;
		}
		// Without a vertical scrollbar, the ratio is reported as 0.
		return 0;
	}

	/// <summary>
	/// スクロール位置をスクロール保存キーワードを使用して保存を開始
	/// </summary>
	public void saveScroll()
	{
		if (!string.IsNullOrEmpty (scrollSaveKeyword)) {
			saveScroll (scrollSaveKeyword);
		}
	}

	/// <summary>
	/// 指定したキーでスクロール位置を保存
	/// </summary>
	public void saveScroll(string key)
	{
		float ratio = getScrollRatio ();
		saveScroll (key, ratio);
	}

	/// <summary>
	/// 指定したキー、指定した割合でスクロール保存
	/// </summary>
	/// <param name="key">Key.</param>
	public void saveScroll(string key, float ratio)
	{
		// Inserts a new key or overwrites the existing ratio.
		if (scrollDictionary.ContainsKey (key)) {
			scrollDictionary [key] = ratio;
		} else {
			//存在しない場合は保存
			scrollDictionary.Add (key, ratio);
		}
	}

	/// <summary>
	/// 保存されているスクロール位置を反映させる（キーワードが登録されていれば、そのキーワードのスクロール位置を読み込む）
	/// </summary>
	public void loadScroll(){
		if (!string.IsNullOrEmpty (scrollSaveKeyword)) {
			loadScroll (scrollSaveKeyword);
		}
		else {
			if (uiDraggablePanel.verticalScrollBar != null) {
				uiDraggablePanel.verticalScrollBar.scrollValue = 0;
			}
		}
	}

	/// <summary>
	/// 指定されたキーワードに登録されているスクロール位置を読み込む
	/// </summary> 
	public void loadScroll(string key)
	{
		// An unknown key sets the bar to 0.
		if (scrollDictionary.ContainsKey (key)) {
			if (uiDraggablePanel.verticalScrollBar != null) {
				uiDraggablePanel.verticalScrollBar.scrollValue = scrollDictionary [key];
			}
		}
		else {
			if (uiDraggablePanel.verticalScrollBar != null) {
				uiDraggablePanel.verticalScrollBar.scrollValue = 0;
			}
		}
	}

	public void setScroll(float ratio)
	{
		if (uiDraggablePanel.verticalScrollBar != null) {
			uiDraggablePanel.verticalScrollBar.scrollValue = ratio;
		}
	}
	

	/// <summary>
	/// 遅延スクロールをキーワードが登録されていれば、そのスクロール位置に設定
	/// </summary>
	/// <param name="wait_frame">Wait frame.</param>
	public void loadScrollLater(int wait_frame = 5)
	{
		// Defaults to waiting 5 frames, while the keyed overload defaults to 2.
		loadScrollLater (scrollSaveKeyword, wait_frame);
	}

	/// <summary>
	/// 指定したキーワードに登録されているスクロールを遅延ロードするよう設定を行う。何も登録されていない場合は上端に設定する。
	/// </summary>
	/// <param name="key">Key.</param>
	public void loadScrollLater(string key, int wait_frame = 2)
	{
		//空値以外
		if (!string.IsNullOrEmpty (key)) {
			// A null or empty key schedules nothing and leaves any pending load as it was.
			isScrollLoadWaiting = true;
			scrollLoadWaitFrame = wait_frame;
			scrollLoadWaitKey = key;
			if (scrollDictionary.ContainsKey (key)) {
				scrollLoadWaitRatio = scrollDictionary [key];
			} else {
				scrollLoadWaitRatio = 0;
			}
		}
	}

	/// <summary>
	/// 登録されているスクロール位置情報を取得　登録がなければ0を返す
	/// </summary>
	public float getSaveScroll()
	{
		return getSaveScroll (scrollSaveKeyword);
	}

	/// <summary>
	/// 登録されているスクロール位置情報を取得　登録がなければ0を返す
	/// </summary>
	public float getSaveScroll(string key)
	{
		//空値以外
		if (!string.IsNullOrEmpty (key)) {
			// Returns 0 both for an unknown key and for a null or empty key.
			if (scrollDictionary.ContainsKey (key)) {
				return scrollDictionary [key];
			}
			return 0;
		}
		return 0;
	}
}
