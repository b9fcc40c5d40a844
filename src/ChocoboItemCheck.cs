/*
 * Fills a sliding item window from MasterData for a weapon, ability or stock item and lets the
 * player take it. setItem parks the window at HideItemPosition, clears the previous attribute
 * rows, sets the frame sprite, icons, name placement, stack count and flags, then builds rows of
 * attribute icons under attrParent and starts its animation. setDispAnimation and setHideAnimation
 * tween the window between HideItemPosition and DispItemPosition, and pushItemGet hides it again
 * after the item is taken.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChocoboItemCheck : MonoBehaviour
{
	static public readonly string WindowTakeOutOK = "ChocoDun_ItemWindow_2";
	static public readonly string WindowTakeOutNG = "ChocoDun_ItemWindow_1";

	static public readonly string AbilityCategory_White = "Menu_MagicIcon_White";
	static public readonly string AbilityCategory_Black = "Menu_MagicIcon_Black";
	static public readonly string AbilityCategory_Beast = "Menu_MagicIcon_Beast";

	/// <summary>
	/// The name's x moves from 77 to 100 when a weapon or ability category icon is shown, leaving
	/// room for that icon.
	/// </summary>
	static public readonly Vector3 NamePositionBase = new Vector3 (77.0f, 62.0f, -10.0f);
	static public readonly Vector3 NamePositionIconOffset = new Vector3 (100.0f, 62.0f, -10.0f);

	/// <summary>
	/// Attribute icons are laid out right to left: each slot sits 30 units left of the one before,
	/// so slot 0 is at x 275 and slot 4 at x 155.
	/// </summary>
	static public readonly Vector3 AttributeBasePosition = new Vector3 (275.0f, 24.0f, -50.0f);
	static public readonly Vector3 AttributeOffset = new Vector3 (-30.0f, 0.0f, 0.0f);

	static public readonly int AttributeLineNum = 5;

	public Vector3 HideItemPosition = new Vector3 (-350.0f, 0.0f, 0.0f);
	public Vector3 DispItemPosition = new Vector3 (0.0f, 0.0f, 0.0f);
	
	public UISprite window = null;
	public ItemIcon itemIcon = null;
	public UISprite rareIcon = null;
	public UISprite weaponCategoryIcon = null;
	public UISprite abilityCategoryIcon = null;
	public UILabel name = null;
	public UILabel lv = null;
	public UILabel max = null;
	public UISprite flyIcon = null;
	public AttrIcon attrIcon = null;
	public CrossFadeObjectManager attrParent = null;
	public UISprite limitBreakIcon = null;
	public UISprite slotPlusIcon = null;
	public UILabel itemNum = null;
	public BoxCollider itemGetButtonCollider = null;
	public ItemTemplateEnabledManager itemGetButtonEnableManager = null;
	
	public ChocoboUI chocoboUI=null;

	void Awake ()
	{
		// The window starts off-screen until setDispAnimation slides it in.
		transform.localPosition = HideItemPosition;
	}

	public void setItem (Define.eItemType type, int iid, int num = 0)
	{
		transform.localPosition = HideItemPosition;

		//属性アイコンをクリア
		int attrChildCount = attrParent.transform.childCount;
		// Removes the rows built by the previous call, then empties ItemList and reinitialises
		// attrParent so no destroyed row stays registered with it.
		for (int i = attrChildCount - 1; i >= 0; i--) {
			Destroy (attrParent.transform.GetChild (i).gameObject);
		}
		attrParent.ItemList.Clear ();
		attrParent.Initialize ();

		//テイクアウト可能かどうかで設定するウィンドウを切り替え
		window.spriteName = ChocoboCommon.isTakeOutEnable (type, iid) ? WindowTakeOutOK : WindowTakeOutNG;
		
		
		//アイコン・レアリティ
		itemIcon.setIcon (type, iid, 0);
		rareIcon.spriteName = MenuCommon.GetItemRarityIconSprName((int)type, iid);

		bool isWeaponCategoryIconActive = false;
		bool isAbilityCategoryIconActive = false;
		if (type == Define.eItemType.weapon) {
			isWeaponCategoryIconActive = true;
			// The weapon kind becomes a two-digit sprite suffix, so kind 3 gives Menu_ArmsIcon_03.
			weaponCategoryIcon.spriteName = System.String.Format ("Menu_ArmsIcon_{0:00}", MasterData.UnitWeaponData [iid].Kind);
		} else if (type == Define.eItemType.ability) {
			// SorceryType 1, 2 and 3 select the white, black and beast icons; any other value
			// leaves the ability icon hidden.
			if (MasterData.UnitAbilityData [iid].SorceryType == 1)
			{
				isAbilityCategoryIconActive = true;
				abilityCategoryIcon.spriteName = AbilityCategory_White;		//アビリティは必ずアイコンをセット
			}
			else if (MasterData.UnitAbilityData [iid].SorceryType == 2)
			{
				isAbilityCategoryIconActive = true;
				abilityCategoryIcon.spriteName = AbilityCategory_Black;		//アビリティは必ずアイコンをセット
			}
			else if (MasterData.UnitAbilityData [iid].SorceryType == 3)
			{
				isAbilityCategoryIconActive = true;
				abilityCategoryIcon.spriteName = AbilityCategory_Beast;		//アビリティは必ずアイコンをセット
			}
		}
		weaponCategoryIcon.gameObject.SetActive (isWeaponCategoryIconActive);
		abilityCategoryIcon.gameObject.SetActive (isAbilityCategoryIconActive);
		
		//おまもりなどのアイコンによって名前の位置を変更
		name.text = MenuCommon.GetItemName((int)type, iid);
		name.transform.localPosition = (isWeaponCategoryIconActive || isAbilityCategoryIconActive)
			? NamePositionIconOffset : NamePositionBase;

		//スタック表示
		if (type == Define.eItemType.stock) {
			itemNum.gameObject.SetActive(true);
			// Only stock items show a count, so num 3 is shown as x 3.
			itemNum.text = string.Format("x {0}", num);
		}else{
			itemNum.gameObject.SetActive(false);
		}

		
		//リミットブレイクアイコン処理
		bool limitBreakActive = false;
		// The limit-break icon shows when the weapon's getLimitBreak value or the ability's
		// DamageLimit exceeds 9999; other item types never show it.
		if (type == Define.eItemType.weapon) {
			limitBreakActive = MasterData.UnitWeaponData [iid].getLimitBreak() > 9999;
		} else if (type == Define.eItemType.ability) {
			//DamageLimitが9999を超えるならアイコン表示
			limitBreakActive = MasterData.UnitAbilityData [iid].DamageLimit > 9999;
		}
		limitBreakIcon.gameObject.SetActive (limitBreakActive);
		
		//アビリティスロット拡張フラグ処理
		bool slotPlusFlag = false;
		if (type == Define.eItemType.ability) {
			slotPlusFlag = MasterData.UnitAbilityData [iid].SlotFree;
		}
		slotPlusIcon.gameObject.SetActive (slotPlusFlag);

		//属性アイコン処理
		List<bool> attrActiveFrag = new List<bool> ();
		// There are eight flags, one per attribute; index i is later cast to Define.eCharaAttr, so
		// the flag order must match that enum.
		for (int i=0; i<8; i++) {
			attrActiveFrag.Add (false);
		}
		bool flyFlag = false;
		int lineNum = AttributeLineNum;
		if (type == Define.eItemType.weapon) {
			attrActiveFrag [0] = MasterData.UnitWeaponData [iid].Attr1 > 0;
			attrActiveFrag [1] = MasterData.UnitWeaponData [iid].Attr2 > 0;
			attrActiveFrag [2] = MasterData.UnitWeaponData [iid].Attr3 > 0;
			attrActiveFrag [3] = MasterData.UnitWeaponData [iid].Attr4 > 0;
			attrActiveFrag [4] = MasterData.UnitWeaponData [iid].Attr5 > 0;
			attrActiveFrag [5] = MasterData.UnitWeaponData [iid].Attr6 > 0;
			attrActiveFrag [6] = MasterData.UnitWeaponData [iid].Attr7 > 0;
			attrActiveFrag [7] = MasterData.UnitWeaponData [iid].Attr8 > 0;
			flyFlag = MasterData.UnitWeaponData [iid].AttrFly > 0;
		} else if (type == Define.eItemType.ability) {
			attrActiveFrag [0] = MasterData.UnitAbilityData [iid].Attr1 > 0;
			attrActiveFrag [1] = MasterData.UnitAbilityData [iid].Attr2 > 0;
			attrActiveFrag [2] = MasterData.UnitAbilityData [iid].Attr3 > 0;
			attrActiveFrag [3] = MasterData.UnitAbilityData [iid].Attr4 > 0;
			attrActiveFrag [4] = MasterData.UnitAbilityData [iid].Attr5 > 0;
			attrActiveFrag [5] = MasterData.UnitAbilityData [iid].Attr6 > 0;
			attrActiveFrag [6] = MasterData.UnitAbilityData [iid].Attr7 > 0;
			attrActiveFrag [7] = MasterData.UnitAbilityData [iid].Attr8 > 0;
			flyFlag = MasterData.UnitAbilityData [iid].AttrFly > 0;
		}

		// A fly attribute takes one slot in every row, so each row then holds four icons instead
		// of five.
		if (flyFlag) {
			lineNum--;
		}

		flyIcon.gameObject.SetActive (flyFlag);

		if (attrActiveFrag.Contains (true)) {
			//表示すべき属性がある場合
			int attributeCount = 0;
			foreach (bool attributeActive in attrActiveFrag) {
				if (attributeActive) {
					attributeCount++;
				}
			}
			
			List<GameObject> instantiateParent = new List<GameObject> ();
			// The number of rows is attributeCount divided by lineNum, rounded up: 7 attributes at
			// 5 per row give floor(6/5)+1 = 2, with fly floor(6/4)+1 = 2, and 4 attributes with
			// fly give 1.
			int instantiateParentCount = Mathf.FloorToInt ((attributeCount - 1) / (float)lineNum) + 1;
			for (int i = 0; i < instantiateParentCount; i++) {
				//アイコン設置の土台となるパーツ作成
				GameObject instance = new GameObject ("Set" + i);
				// Each row is an empty GameObject parented to attrParent and added to its ItemList
				// before startAnimation is called.
				instance.transform.parent = attrParent.transform;
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localScale = Vector3.one;
				instantiateParent.Add (instance);
				attrParent.ItemList.Add (instance);
			}

			bool isMagicBoost = false;
			bool isEffectAttr = false;
			// Weapons pass their own MagicBoost flag and turn the effect style on; abilities with
			// SorceryType 0 use magic boost, and any other SorceryType uses the effect style.
			switch (type) {
			case Define.eItemType.weapon:
				isMagicBoost = MasterData.UnitWeaponData [iid].MagicBoost;
				isEffectAttr = true;
				break;
			case Define.eItemType.ability:
				if (MasterData.UnitAbilityData [iid].SorceryType == 0) {
					isMagicBoost = true;
				} else {
					isEffectAttr = true;
				}
				break;
			}
			
			//属性アイコン設置
			int index = 0;
			// index counts only active attributes, so icons pack without gaps: with five per row,
			// the sixth active attribute lands in row 1, slot 0.
			for (int i = 0; i < attrActiveFrag.Count; i++) {
				if (!attrActiveFrag [i]) {
					continue;
				}

				//行番号
				int lineIndex = Mathf.FloorToInt (index / (float)lineNum);
				//インデックス番号
				int elementIndex = index % lineNum;
				
				//アイコン設置
				GameObject instance = GameObject.Instantiate (attrIcon.gameObject) as GameObject;
				instance.transform.parent = instantiateParent [lineIndex].transform;						//親設定
				//座標設定
				instance.transform.localPosition = AttributeBasePosition + AttributeOffset * (elementIndex + (AttributeLineNum - lineNum));
				instance.transform.localScale = Vector3.one;		//1倍

				instance.GetComponent<AttrIcon> ().setIcon ((Define.eCharaAttr)i, isMagicBoost, isEffectAttr);

				instance.SetActive (true);

				index++;

			}
			
			
			attrParent.startAnimation ();
		}

	}

	public void setButton (bool enable)
	{
		itemGetButtonCollider.enabled = enable;
		itemGetButtonEnableManager.setEnabled (enable);
	}

	/// <summary>
	/// The button is disabled before ChocoboMap.GetItem, so the collider stops taking presses while
	/// the window slides out; the window is then hidden and the item box and shortcut effects are
	/// played.
	/// </summary>
	void pushItemGet ()
	{
		//ボタン無効化
		setButton (false);

		ChocoboMap.GetInstance ().GetItem ();

		//ウィンドウを非表示にする
		setHideAnimation ();

		//アイテムボックスボタンの演出
		chocoboUI.itemBoxButton.playGetAnimation ();

		//アイテムショートカットボタンのフォーカスを解除
		chocoboUI.itemShortcut.removeFocus ();
	}


	public void setDispAnimation ()
	{
		transform.localPosition = HideItemPosition;
		// The tween restarts from the hidden position, so each call slides the window in from the
		// left over 0.2 seconds with ease-out.
		TweenPosition tween = TweenPosition.Begin (gameObject, 0.2f, DispItemPosition);
		tween.method = UITweener.Method.EaseOut;
	}

	public void setHideAnimation ()
	{
		TweenPosition tween = TweenPosition.Begin (gameObject, 0.2f, HideItemPosition);
		tween.method = UITweener.Method.EaseIn;
	}

}
