/*
 * Fills one guest plate in the guest-selection list from a GuestInfo and reacts to taps on it.
 * Menu_GuestSelectScript calls setData with the guest and its list index. setData writes labels,
 * sprites and badge visibility, and works out the shown HP from the character plus its equipped
 * items. It also records which skill and bonus parts it showed, so setDataExtension can put them
 * back when the leader-skill panel folds closed. A tap on an enabled guest is passed back through
 * static fields on Menu_GuestSelectScript, whose Update acts on it. Every handler reads guestInfo,
 * so setData must run before any of them.
 */
using UnityEngine;
using System.Collections.Generic;

//ゲストドラッグパネル個別内容用のオブジェクト
public class Guest_GuestDragContents : MonoBehaviour
{
	public UILabel userName;
	public UILabel atk;
	public UILabel hp;
	public UILabel jobLv;
	public UILabel jobName;
	public UISprite jobRare;
	public UISprite charaGra;
	public GameObject friend;
	public GameObject bonusObj;
	public UISprite window;
	/// <summary>
	/// Set by setData; guestClick, setDataExtension and getGuestEquip all read it.
	/// </summary>
	private GuestInfo guestInfo;
	/// <summary>
	/// Position of this guest in Menu_GuestSelectScript's list. guestClick copies it into the
	/// static selectIndex.
	/// </summary>
	private int	listIndex;
	public UILabel userRank;
	public GameObject zzzMark;
	public GameObject skillSet;
	public GameObject firstBonus;
    public GameObject extCursor;
    public GameObject leaderSkillEffect;
    public GameObject leaderSkillSet;
	public UILabel leaderSkillInfo;
	public GameObject leaderSkillAnim;
	public GameObject[] normalItems;
	public GameObject overFusionSet;
	public UISprite namePlate;
	public GameObject itemSlot;
	/// <summary>
	/// True while the leader-skill panel is expanded. setData always resets it to false.
	/// </summary>
	private bool isExtDispMode;
	/// <summary>
	/// Visibility that setData chose for skillSet, kept so that folding the leader panel restores
	/// it.
	/// </summary>
	private bool skillsetEnable;
	/// <summary>
	/// Visibility that setData chose for firstBonus, restored by setDataExtension(false).
	/// </summary>
	private bool epBonusEnabled;
    public UISprite premiumSkillIcon;
    public GameObject endlessSet;
    public UISprite endlessFloorIcon;
    public UISprite endlessFrameIcon;
    public UILabel endlessFloorNum;
	public GameObject official;
	public GameObject officialBonus;
	/// <summary>
	/// Visibility that setData chose for officialBonus, restored by setDataExtension(false).
	/// </summary>
	private bool	officialepBonusEnabled;
	public UISprite gradeNameWindow;
	/// <summary>
	/// Prefab sprite names captured on the first setData, so a reused plate can drop the
	/// official-guest sprites for a later guest.
	/// </summary>
	private string windowDefaultSprite;
	private string gradeNameWindowDefaultSprite;
	public UILabel titleName;
    public GameObject ufoIcon;

	/// <summary>
	/// Combined width budget for the title label plus the user name label, used by the shrink loop
	/// in setData.
	/// </summary>
	static float UserTitleNameWidth = 270.0f;

	// normalItems: the parts of the normal view, wired in the plate's prefab (none when unwired).
	void Awake()
	{
		// An empty array keeps the foreach loops in setDataExtension working when nothing was
		// assigned.
		if (normalItems == null) normalItems = new GameObject[0];
	}

	/// <summary>
	/// Sets every part of the plate from info, overwriting whatever an earlier guest left.
	/// SetGuestList reuses plates, so no branch may leave a part in a stale state.
	/// </summary>
	public void setData(GuestInfo info, int index){

		guestInfo = info;
		listIndex = index;
		
		//キャラのステータスを格納
		this.gameObject.GetComponent<CatalogItemOption>().CharacterStatus = info.reader;
		//ユーザー名
		userName.text = guestInfo.name;
		//最大限界レベル時
		if(guestInfo.reader.isLimitLv())
		{
			// At the level cap the label shows MenuCommon.LvMaxString instead of the number.
			jobLv.text = MenuCommon.LvMaxString;
		}
		else
		{
			jobLv.text = guestInfo.reader.Lv.ToString();
		}
		jobName.text = guestInfo.reader.getName();

		charaGra.atlas   = AssetLoader.GetCharaAtlas();
		// D3 pads the gid to three digits, e.g. gid 7 gives "Menu_Job_007_0".
		charaGra.spriteName  = string.Format("Menu_Job_{0:D3}_0", guestInfo.reader.getGid());

		string gradeIconSpr = MenuCommon.getGradeIconName(guestInfo.reader);
		if(string.IsNullOrEmpty(gradeIconSpr)){
			jobRare.gameObject.SetActive(false);
		}else{
			jobRare.gameObject.SetActive(true);
			jobRare.spriteName = gradeIconSpr;
			Utility.Log(gradeIconSpr);
		}
		userRank.text = guestInfo.rank.ToString();


		// Runs only on the first call, before any official override has replaced the sprites, so
		// the captured names are the prefab's own.
		if(windowDefaultSprite == null)
		{
			windowDefaultSprite = window.spriteName;
			gradeNameWindowDefaultSprite = gradeNameWindow.spriteName;
		}

		//公式団ゲスト時は背景色変更
		if(info.is_official)
		{
			window.spriteName = "Menu_MemoriaBar_2";
			gradeNameWindow.spriteName = "Menu_NameBar_2";
		}
		else
		{
			window.spriteName = windowDefaultSprite;
			gradeNameWindow.spriteName = gradeNameWindowDefaultSprite;
		}

		// The friend and official marks never show together. An official friend gets only the
		// official mark, and a non-friend gets neither.
		if ( info.is_friend )
		{
			//フレンドマーク表示
			if(info.is_official)
			{
				official.SetActive(true);
				friend.SetActive(false);
			}
			else
			{
				friend.SetActive(true);
				official.SetActive(false);
			}
		}
		else
		{
			//フレンドマーク隠す
			friend.SetActive(false);
			official.SetActive(false);
		} // end if

		// An expired guest is grayed out and shows the zzz mark.
		if ( info.is_enable )
		{
			//有効期限ないなら通常色
			window.color		= Color.white;
			namePlate.color		= Color.white;
			zzzMark.SetActive(false);
		}
		else
		{
			//有効期限切れならグレー
			window.color		= Color.gray;
			namePlate.color		= Color.gray;
			zzzMark.SetActive(true);
		} // end if

		//マスタリースキル
		bool  masterySkillEnable = false;
		int  masteryId          = 0;
		bool  isPersonalMasteryID = false;

		//固有マスタリーIDが設定されてるならこっち格納

		m_unit_character ch = info.reader.getUnitData();

		// A nonzero SkillID on the guest's own character takes precedence over the unit master's
		// SkillID. Zero on both means no mastery row.
		if(info.reader.SkillID != 0)
		{
			masterySkillEnable = true;
			masteryId           = info.reader.SkillID;
			isPersonalMasteryID = true;
		}
		// 固有はなかったら通常のマスタリーIDを格納
		else if(ch.SkillID != 0 )
		{
			masterySkillEnable = true;
			masteryId           = ch.SkillID;
		}

		//マスタリースキル
		if(masterySkillEnable)
		{
			//武器マスタリー変化
			List<m_unit_job_skill_change> changeData = m_unit_job_skill_change.getJobSkillChange(masteryId);
			// For each change entry, masteryId switches to ChangeSkillId when an equipped Ability
			// item's Iid matches ChangeAbiId and that skill exists. The break leaves only the item
			// loop, so later entries still run and the last match wins.
			foreach(var data in changeData)
			{
				foreach (u_item item in info.items)
				{
					if(item != null && item.Kind == (int)MasterData.SlotItemKind.Ability && item.Iid == data.ChangeAbiId)
					{
						if( MasterData.UnitJobSkillData.ContainsKey( data.ChangeSkillId ) )
						{
							masteryId = data.ChangeSkillId;
							break;
						}
					}
				}
			}

			//該当データがあるか
			if( MasterData.UnitJobSkillData.ContainsKey( masteryId ) )
			{
				//マスタリースキル設定
				skillSet.SetActive(true);
				m_unit_job_skill data = MasterData.UnitJobSkillData[masteryId];
				// Shown as "<name> Lv.<SkillLv>", e.g. skill level 3 ends in "Lv.3".
				skillSet.transform.Find("Name").GetComponent<AutoScaleLabel>().setString( string.Format("{0} Lv.{1}",data.Name,data.SkillLv) );
			}
			else
			{
				//ないなら隠す
				skillSet.SetActive(false);
			}
		}
		else
		{
			//隠す
			skillSet.SetActive(false);
		}

		// Snapshot taken after every branch above, for setDataExtension(false) to restore.
		skillsetEnable = skillSet.activeSelf;


		//オーバーフュージョン表示
		if ( ch.OverFusionLimit > 0)
		{
			// Pips above OverFusionLimit are hidden, and lit pips count up to OverFusionNum.
			// Example: limit 3 and num 1 give pip 1 lit, pips 2 and 3 unlit, pips 4 and 5 hidden.
			for ( int i=1; i<=5; i++)
			{			
				if ( i > ch.OverFusionLimit )
				{
					overFusionSet.transform.Find( "OverFusionLv_"+i).gameObject.SetActive(false);
				}
				else
				{
					overFusionSet.transform.Find( "OverFusionLv_"+i).gameObject.SetActive(true);
					UISprite item = overFusionSet.transform.Find( "OverFusionLv_"+i).GetComponent<UISprite>();
					if ( info.reader.OverFusionNum >= i )
					{
						item.spriteName = "Menu_OverFusionLv_1";
					}
					else
					{			
						item.spriteName = "Menu_OverFusionLv_0";
					}
				}	
			}
		}
		else
		{
			// A limit of zero or less hides all five pips.
			overFusionSet.transform.Find( "OverFusionLv_1").gameObject.SetActive(false);
			overFusionSet.transform.Find( "OverFusionLv_2").gameObject.SetActive(false);
			overFusionSet.transform.Find( "OverFusionLv_3").gameObject.SetActive(false);
			overFusionSet.transform.Find( "OverFusionLv_4").gameObject.SetActive(false);
			overFusionSet.transform.Find( "OverFusionLv_5").gameObject.SetActive(false);
		}

        //プレミアムスキルの格納
        m_unit_premium_skill premium = info.reader.getPremiumSkillData();
        if (premium != null)
        {
            premiumSkillIcon.gameObject.SetActive(true);

            // A memento id of -1 keeps the icon visible with whatever sprite name it already had.
            int meIconID = premium.getMemento();
            //-1以外なら
            if (meIconID != -1)
            {
                premiumSkillIcon.spriteName = string.Format("Menu_MeIcon_{0}", meIconID);
            }
        }
        else
        {
            premiumSkillIcon.gameObject.SetActive(false);
        }

		// All five slots are reset to the empty frame first. The loop below fills only the slots
		// named by each item's EquipSlot plus one.
		for (int i=0; i<5; i++)
		{			
			itemSlot.transform.Find("Slot_"+(i+1)+"/SlotIcon").gameObject.SetActive(false);
			itemSlot.transform.Find("Slot_"+(i+1)+"/SlotRareFrame").gameObject.SetActive(false);
			itemSlot.transform.Find("Slot_"+(i+1)+"/Empty_SlotRareFrame").gameObject.SetActive(true);
			itemSlot.transform.Find("Slot_"+(i+1)+"/StateIcon_0").gameObject.SetActive(false);
		}
		// baseHP is the full status value. ofsHP adds equipment HP with quest-bonus multipliers,
		// and ofsFusionHp adds the same equipment without them. The two totals are compared later
		// to pick the text color.
		int baseHP = guestInfo.reader.getStatus(u_character.Status.HP, u_character.GetArea.ALL);
		int ofsHP = 0;
		int ofsFusionHp = 0;	//指輪以外のステータス系のもの

		for(int itemIndex=0; itemIndex<info.items.Count; itemIndex++){
			u_item item = info.items[itemIndex];
			if(item == null){
				continue;
			}
			//どこにセットされているか
			int equipIndex = item.EquipSlot;
			int updown = 0;
			m_unit_specialy specialy = new m_unit_specialy();
			// An item in slot 0 is read by its own Kind and scaled by the gilgamesh weapon ratio.
			// Items in any other slot are read as abilities.
			if(item.EquipSlot == 0){
				specialy = MenuCommon.GetCharaSpecialyData(ch.Cid, item.Kind, item.Iid);
				MenuCommon.UnitQuestBonus bonus = MenuCommon.GetUnitQuestBonus(-1,item.Kind,item.Iid,-1);
				updown = bonus.updown;
				float weaponRatio = 1.0f;
				if(info.gilgamesh_skill != -1){
					weaponRatio = u_character.calcWeaponRatioFromSkill(info.gilgamesh_skill);
				}

				// Example: item.Hp 200, bonus.hp 1.5 and ratio 1 add 300 to ofsHP and 200 to
				// ofsFusionHp.
				ofsHP += (int)Mathf.Floor(item.Hp * bonus.hp * weaponRatio);
				//装備の合計 HP はオーバーフュージョンのボーナス値を足すので、それ以外の部分にボーナスを適用する。
				ofsFusionHp += (int)Mathf.Floor(item.Hp * weaponRatio);
			}else{
				// Assumes getEquipData returns an m_unit_ability for every nonzero slot. Any other
				// type makes this cast throw.
				m_unit_ability ability = (m_unit_ability)item.getEquipData();
				specialy = MenuCommon.GetCharaSpecialyData(ch.Cid, (int)MasterData.SlotItemKind.Ability, ability.Id);
				
				MenuCommon.UnitQuestBonus bonus = MenuCommon.GetUnitQuestBonus(-1,(int)MasterData.SlotItemKind.Ability, ability.Id, -1);
				updown = bonus.updown;
				//HP表示は指輪のボーナスを反映するようにしたので、ここではそれらを差し引いた素のHP値を足す。
				if(item.isGearEquip()){
					ofsHP += (int)Mathf.Floor(item.Hp * bonus.hp); // ボーナスを適用し切ったほうが都合いい
					ofsFusionHp += item.Hp; // 固定値 Dungeon.cs が armor + bonus として HP 計算している
				}else{
					ofsHP += (int)Mathf.FloorToInt(ability.Hp * bonus.hp);
					ofsFusionHp += ability.Hp; // 固定値 Dungeon.cs が armor + bonus として HP 計算している
				}

				// HpRate is a percentage of the character's raw Hp, with no bonus multiplier.
				// Example: Hp 1000 and HpRate 10 add 100 to both sums.
				ofsHP += (int)Mathf.Floor(guestInfo.reader.Hp * ((float)ability.HpRate/100)); // 割合増加は常に素のHPに対し算出

				//素のHPに対して算出　item.Hp は魔法石補正もあるので使わない
				ofsFusionHp += (int)Mathf.Floor(guestInfo.reader.Hp * ((float)ability.HpRate/100));
			}
			
			// EquipSlot must be 0 to 4, because only Slot_1 to Slot_5 exist to be found.
			itemSlot.transform.Find("Slot_"+(equipIndex+1)+"/SlotIcon").gameObject.SetActive(true);
			itemSlot.transform.Find("Slot_"+(equipIndex+1)+"/SlotIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
			itemSlot.transform.Find("Slot_"+(equipIndex+1)+"/SlotIcon").GetComponent<UISprite>().spriteName   = item.getIconName();
			itemSlot.transform.Find("Slot_"+(equipIndex+1)+"/SlotRareFrame").gameObject.SetActive(true);
			itemSlot.transform.Find("Slot_"+(equipIndex+1)+"/SlotRareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetItemRarityFrameSprName(item);
			itemSlot.transform.Find("Slot_"+(equipIndex+1)+"/Empty_SlotRareFrame").gameObject.SetActive(false);

			itemSlot.transform.Find("Slot_"+(equipIndex+1)+"/StateIcon_0").gameObject.SetActive(true);
			itemSlot.transform.Find("Slot_"+(equipIndex+1)+"/StateIcon_0").GetComponent<UISprite>().spriteName = MenuCommon.GetBonusUpDown(updown, specialy.IsBonus);
			// The state icon is hidden when the item has neither an up/down bonus nor a specialty
			// bonus.
			if(updown == 0 && specialy.IsBonus == false){
				itemSlot.transform.Find("Slot_"+(equipIndex+1)+"/StateIcon_0").gameObject.SetActive(false);
			}
		}

		// A total of zero or less is shown as 1.
		if((baseHP + ofsHP) > 0 ){
			hp.text = (baseHP + ofsHP).ToString();
		}else{
			hp.text = "1";
		}

		// The comparison base is raw Hp plus the over-fusion and plus-fusion HP only.
		int baseFusionHp = guestInfo.reader.Hp + guestInfo.reader.getStatus(u_character.Status.HP, (u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION));

		hp.color = Color.white;
		// Example: 1300 shown against a base sum of 1200 colors the text as up, and equal sums
		// leave it white.
		if( ((baseHP + ofsHP) > (baseFusionHp + ofsFusionHp)) ){
			hp.color = MenuCommon.colorParamUp;
		}else if((baseHP + ofsHP) < (baseFusionHp + ofsFusionHp)){
			hp.color = MenuCommon.colorParamDown;
		}

		// Bonus badges show only for enabled friend guests. Endless mode reads
		// is_first_bonus_endless instead of is_first_bonus, and an official friend uses
		// officialBonus instead of firstBonus.
		if ( info.is_enable )
		{		
			//ゲストの有効期限
			if ( info.is_friend )
			{
				//フレンドゲストのみボーナス付き
				//EP回復量UPボーナス設定
				if(Menu_PartyScript.IsEndless)
				{
					if(info.is_official)
					{
						officialBonus.SetActive(info.is_first_bonus_endless);
						firstBonus.SetActive(false);
					}
					else
					{
						firstBonus.SetActive(info.is_first_bonus_endless);
						officialBonus.SetActive(false);
					}
				}
				//ボーナス表示
				else if(info.is_official)
				{
					officialBonus.SetActive(info.is_first_bonus);
					firstBonus.SetActive(false);
				}
				else
				{				
					firstBonus.SetActive(info.is_first_bonus);
					officialBonus.SetActive(false);
				}
			}
			else
			{
				//ボーナス隠す
				firstBonus.SetActive(false);
				officialBonus.SetActive(false);
			}
		}
		else
		{
			//ボーナス隠す
			firstBonus.SetActive(false);
			officialBonus.SetActive(false);
		}

		// Snapshots taken before setDataExtension(false) below reapplies them.
		epBonusEnabled	= firstBonus.activeSelf;
		officialepBonusEnabled = officialBonus.activeSelf;

		m_unit_leader_skill leader = info.reader.getUnitLeaderSkill();
        if (leader != null)
        {
			// The expand cursor and the effect appear only when the guest has a leader skill and
			// is both enabled and a friend.
			if ( info.is_enable && info.is_friend)
			{
				leaderSkillInfo.text = leader.getInfoText(false);

				extCursor.SetActive(true);
				leaderSkillEffect.SetActive(true);
			}			
			else
			{
				//無効リーダースキルは展開ボタン見せない
				extCursor.SetActive(false);			
				leaderSkillEffect.SetActive(false);	
			} // end if
        }
        else
        {
			//リーダースキルなしは展開ボタン見せない
			extCursor.SetActive(false);
			leaderSkillEffect.SetActive(false);	
		} // end if

		//とりあえずリーダースキル隠す
		leaderSkillSet.SetActive(false);
		// The plate always starts folded, whatever state it was left in by a previous guest.
		isExtDispMode = false;	

		setDataExtension(false);

		//　ステータスランクボーナス
		MenuCommon.UnitQuestBonus UnitQuestBonus = MenuCommon.GetUnitQuestBonus(guestInfo.reader.Cid,-1,-1, guestInfo.reader.WeaponType);		
		bonusObj.SetActive(true);
		// bonusType starts from the character and weapon-type bonus, then folds in each item. Zero
		// takes the item's value, a matching value stays, and a different value becomes 3.
		// Example: character 1 and item 2 give 3.
		int bonusType = UnitQuestBonus.updown;
		//装備での補正の可能性があるので、補正が見えないようになってないか確認
		for(int itemIndex=0; itemIndex<guestInfo.items.Count; itemIndex++){
			u_item item = guestInfo.items[itemIndex];
			if(item == null){
				continue;
			}
			int kind = item.Kind;
			// Items outside slot 0 are looked up as Ability kind, the same as in the HP loop.
			if(item.EquipSlot != 0){
				kind = (int)MasterData.SlotItemKind.Ability;
			}
			MenuCommon.UnitQuestBonus ItemQuestBonus = MenuCommon.GetUnitQuestBonus(-1,kind,item.Iid, -1);
			if(ItemQuestBonus.updown != 0){
				if(bonusType == 0){
					bonusType = ItemQuestBonus.updown;
				}else if(bonusType != ItemQuestBonus.updown){
					bonusType = 3;
				}
			}
		}
		if(bonusType == 0){
			bonusObj.SetActive(false);
		}else{
			bonusObj.GetComponent<UISprite>().spriteName = MenuCommon.GetBonusUpDown(bonusType, false);
		}

        // Outside endless mode both the floor panel and the UFO icon are hidden. Inside it, the
        // UFO icon shows when the character's Cid has endless series bonus data.
        if (Menu_PartyScript.IsEndless)
        {
            // UfoIcon
            ufoIcon.SetActive( MasterData.EndlessSeriesBonusData.ContainsKey( ch.Cid ) );

            //兵器変容パネル処理
            if (info.is_enable_endless)
            {
                //パネル表示
                endlessSet.SetActive(true);
                //裏兵器変容なら
                if (info.is_endless_ura)
                {
                    // The ura variant uses the _1 sprites, and the normal variant uses _0.
                    endlessFloorIcon.spriteName = "Menu_EndlessFloor_1";
                    endlessFrameIcon.spriteName = "Menu_EndlessFloorFrame_1";
                }
                else
                {
                    endlessFloorIcon.spriteName = "Menu_EndlessFloor_0";
                    endlessFrameIcon.spriteName = "Menu_EndlessFloorFrame_0";
                }
                endlessFloorNum.text = info.endless_floor.ToString();
            }
            else
            {
                endlessSet.SetActive(false);
            }
        }
        else
        {
            endlessSet.SetActive(false);
            ufoIcon.SetActive(false);
        }

		//称号
		if(MasterData.PlayerTitle.ContainsKey(info.title_id))
		{
			titleName.gameObject.SetActive(true);
			// A title id with no PlayerTitle entry hides the label, as in the else branch.
			titleName.text = string.Format("【{0}】", MasterData.PlayerTitle[info.title_id].Name);

			// ユーザーIDと称号名の領域が重なる場合は縮めていく
			for(int i = 0; i < 10; ++i)
			{
				// Width is relativeSize times the x scale. Each pass takes one unit off both
				// labels' x scale until the pair fits in 270. After ten passes the loop stops even
				// if the pair is still too wide.
				float titleWidth = titleName.relativeSize.x * titleName.transform.localScale.x;
				float userWidth = userName.relativeSize.x * userName.transform.localScale.x;

				if( titleWidth + userWidth <= UserTitleNameWidth )
				{
					break;
				}
				titleName.transform.localScale = new Vector3( titleName.transform.localScale.x - 1.0f, titleName.transform.localScale.y, titleName.transform.localScale.z );
				userName.transform.localScale = new Vector3( userName.transform.localScale.x - 1.0f, userName.transform.localScale.y, userName.transform.localScale.z );
			}

			//ユーザーIDの位置を称号名の位置から調整する
			userName.transform.localPosition = new Vector3(
				titleName.transform.localPosition.x + titleName.relativeSize.x * titleName.transform.localScale.x,
				userName.transform.localPosition.y,
				userName.transform.localPosition.z );

		}
		else
		{
			titleName.gameObject.SetActive(false);
		}

    }

	/// <summary>
	/// An enabled guest's tap is only recorded in statics; Menu_GuestSelectScript.Update carries
	/// out the selection. An expired guest opens the warning dialog, and the
	/// LongtapGuest.AlreadyChanged flag keeps a second tap from opening another.
	/// </summary>
	private void guestClick()
	{
		//ゲスト選択
		if(guestInfo.is_enable)
		{	
			Menu_GuestSelectScript.updateCharacter = true;
			Menu_GuestSelectScript.selectIndex = listIndex;
		}
		else
		{
			//ゲストの有効期限が切れているなら期間切れダイアログ
			if(LongtapGuest.AlreadyChanged == false)
			{
				LongtapGuest.AlreadyChanged = true;
				//ダイアログ表示
				MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK,
											  string.Format( MenuCommon.WindowTextDataDict[71], Menu_GuestSelectScript.GuestEnableDay ),
											  Vector2.zero, this.gameObject, "closeGuestWarningWindow", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			}
		}
	}

	//このキャラクターの GuestInfo を取得
	public GuestInfo getGuestInfo()
	{
		// Returns null until setData has run.
		return guestInfo;
	}

	//closeGuestWarningWindow
	private void closeGuestWarningWindow()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeMenuWindow();
		LongtapGuest.AlreadyChanged = false;
	}

	//リーダースキル表示の切り替え
	private void pushDataExtension()
	{
		SoundDrv.PlaySe("se1001");
		if(isExtDispMode == false)
		{
			setDataExtension(true);
			isExtDispMode = true;
		}
		else
		{
			setDataExtension(false);
			isExtDispMode = false;
		}
	}

	//リーダースキルの展開表示を設定する
	//set_enable＝展開表示にする場合　true
	private void setDataExtension(bool set_enable)
	{		
		if(set_enable)
		{
			// Expanding hides every non-null normal item and turns the cursor 180 degrees about Y.
			foreach(GameObject gameObj in normalItems)
			{
				if (gameObj == null) continue;
				gameObj.SetActive(false);
			}

			extCursor.transform.localRotation = Quaternion.Euler( 0.0f, 180.0f, 0.0f );

			leaderSkillSet.SetActive(true);
		}
		else
		{
			foreach(GameObject gameObj in normalItems)
			{
				if (gameObj == null) continue;
				gameObj.SetActive(true);
			}

			// After normalItems are switched on, the snapshots put skillSet and both bonus badges
			// back to the state setData chose.
			skillSet.SetActive(skillsetEnable);
			firstBonus.SetActive(epBonusEnabled);
			officialBonus.SetActive(officialepBonusEnabled);

			extCursor.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, 0.0f );

			leaderSkillSet.SetActive(false);

			// The premium icon is worked out again from the character rather than from a snapshot.
			premiumSkillIcon.gameObject.SetActive(guestInfo.reader.getPremiumSkillData() != null);
		}
	} // end setDataExtension

	/// <summary>
	/// Each of the five handlers opens the detail window for the item in slot N (0 to 4). Tapping
	/// an empty slot does nothing.
	/// </summary>
	private void selectEquipIcon0()
	{
		u_item equip = getGuestEquip(0);
		if ( equip != null )
		{
			SoundDrv.PlaySe("se1001");
			MainMenuScript.dispItemDetailWindow(equip);
		}
	}

	private void selectEquipIcon1()
	{
		u_item equip = getGuestEquip(1);
		if ( equip != null )
		{
			SoundDrv.PlaySe("se1001");
			MainMenuScript.dispItemDetailWindow(equip);
		}
	}

	private void selectEquipIcon2()
	{
		u_item equip = getGuestEquip(2);
		if ( equip != null )
		{
			SoundDrv.PlaySe("se1001");
			MainMenuScript.dispItemDetailWindow(equip);
		}
	}

	private void selectEquipIcon3()
	{
		u_item equip = getGuestEquip(3);
		if ( equip != null )
		{
			SoundDrv.PlaySe("se1001");
			MainMenuScript.dispItemDetailWindow(equip);
		}
	}

	private void selectEquipIcon4()
	{
		u_item equip = getGuestEquip(4);
		if ( equip != null )
		{
			SoundDrv.PlaySe("se1001");
			MainMenuScript.dispItemDetailWindow(equip);
		}
	}

	/// <summary>
	/// Returns the first non-null item whose EquipSlot equals slot, or null if there is none. When
	/// two items share a slot, the first one wins.
	/// </summary>
	private u_item getGuestEquip(int slot)
	{	
		u_item setItem = null;
		for(int i=0; i<guestInfo.items.Count; i++){
			u_item item = guestInfo.items[i];
			if(item == null){
				continue;
			}
			if(item.EquipSlot == slot){
				setItem = item;
				break;
			}
		}
		return setItem;
	}

}
