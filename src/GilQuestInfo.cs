/*
 * Fills one quest's detail panel. Initialize copies the quest's stats, element icons, gil range
 * and story text into labels. It then clones itemTemplate once per clear reward and once per
 * monster drop, lays the clones out in a grid and fills each one according to its item type. Clear
 * bonuses are matched to rewards by type and id and shown as a fill gauge, and mission data goes
 * to the mission list manager. The private tab handlers keep one tab and its content visible,
 * while LateUpdate shows or hides each item board's scroll arrows every frame from its scroll
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

/* 
 * @file GilQuestInfo.cs
 * @brief ギルクエスト選択画面の詳細画面
 * @date 2013/09/10
 */
public class GilQuestInfo : MonoBehaviour {

    public GameObject newObject;
    public UISprite difficultSprite;
    public UILabel questName;
    public UILabel staminaNum;
    public UILabel battleNum;
    public UILabel clearNum;
    /// <summary>
    /// One entry per element slot; Initialize reads indexes 0 to 5 both here and in info.Element,
    /// so each needs at least six entries.
    /// </summary>
    public List<GameObject> elementObject;
    public AutoScaleLabel gilNum;

    public UILabel oeText;
    public UIDraggablePanel oeTextDP;

    public GameObject itemTemplate;
    public GameObject clearRewardBoardObject;
    public GameObject clearRewardObject;
    public UIDraggablePanel clearRewardDP;
    public GameObject clearRewardBonusObject;
    public GameObject monsterDropBoardObject;
    public GameObject monsterDropObject;
    public UIDraggablePanel monsterDropDP;

    public ItemTemplateEnabledManager missionEnableManager;
    public BoxCollider missionCollider;
    public QuestMissionListItemManager missionManager;

    public GameObject tab_Reward;
    public GameObject tab_Story;
    public GameObject tab_Mission;

    public GameObject rewardInfo;
    public GameObject storyWindow;
    public GameObject missionList;

    // ステージ情報スクロールカーソルアニメーション
    public GameObject monsterDropBoardObj;
    /// <summary>
    /// Only LateUpdate reads this panel and the other arrow fields below to decide which scroll
    /// arrows are visible.
    /// </summary>
    public UIDraggablePanel monsterDropDragPanel;
    public GameObject monsterDropCursorL;
    public GameObject monsterDropCursorR;
    public GameObject clearRewardBoardObj;
    public UIDraggablePanel clearRewardDragPanel;
    public GameObject clearRewardCursorL;
    public GameObject clearRewardCursorR;

    /// <summary>
    /// Which tab is showing; Initialize resets it to None before selecting the reward tab, and the
    /// story and mission handlers compare against it so pressing the tab already shown changes
    /// nothing.
    /// </summary>
    private Menu_QuestScript.InfoTabMode tabMode;

    //===========================
    void Start()
    {
    }
    // <summary>
    // ドラックカーソルのアニメーション
    // </summary>
    void LateUpdate()
    {
        // Arrows are only updated while this panel is active, and each board is handled in its own
        // block with the same rule.
        if (gameObject.activeSelf)
        {
            if (this.monsterDropBoardObj.activeSelf){
                // When the content is wider than the clip area, both arrows start visible and the
                // one for the end already reached is hidden: scrollValue 0 is the left edge and 1
                // the right edge. The comparison is exact, so an arrow stays visible until the bar
                // lands on exactly 0 or 1.
                if (this.monsterDropDragPanel.shouldMoveHorizontally == true)
                {
                    this.monsterDropCursorL.SetActive(true);
                    this.monsterDropCursorR.SetActive(true);
                    if (this.monsterDropDragPanel.horizontalScrollBar.scrollValue == 0)
                    {
                        this.monsterDropCursorL.SetActive(false);
                    }
                    else if (this.monsterDropDragPanel.horizontalScrollBar.scrollValue == 1)
                    {
                        this.monsterDropCursorR.SetActive(false);
                    }
                }
                else
                {
                    // The content fits without scrolling, so neither arrow is shown.
                    this.monsterDropCursorL.SetActive(false);
                    this.monsterDropCursorR.SetActive(false);
                }
            }
        }
        if (gameObject.activeSelf)
        {
            if (this.clearRewardBoardObj.activeSelf)
            {
                // Same arrow rule as the monster drop board, applied to the clear reward board.
                if (this.clearRewardDragPanel.shouldMoveHorizontally == true)
                {
                    this.clearRewardCursorL.SetActive(true);
                    this.clearRewardCursorR.SetActive(true);
                    if (this.clearRewardDragPanel.horizontalScrollBar.scrollValue == 0)
                    {
                        this.clearRewardCursorL.SetActive(false);
                    }
                    else if (this.clearRewardDragPanel.horizontalScrollBar.scrollValue == 1)
                    {
                        this.clearRewardCursorR.SetActive(false);
                    }
                }
                else
                {
                    this.clearRewardCursorL.SetActive(false);
                    this.clearRewardCursorR.SetActive(false);
                }
            }
        }
    }

	/**
	 *	ギルクエスト詳細表示初期化
	 */
	public void Initialize(Menu_QuestScript.QuestInfomaton info, List<Menu_QuestScript.QuestClearBonus> clear_bonus) {

        /* ステージ情報タブ表示設定 */
        this.tabMode = Menu_QuestScript.InfoTabMode.None;

        /* クエスト基本情報表示 */
		newObject.SetActive(info.IsNew);
		
		// The sprite is picked by the difficulty number, e.g. Difficult 3 gives Menu_Questlevel_3.
		difficultSprite.spriteName = string.Format( "Menu_Questlevel_{0}", info.Difficult );
		questName.text = info.QuestName;
	
		//某か適用された場合は文字の色変えておく
		if(info.MitStamina)
		{
			//スタミアが軽減されてる
			staminaNum.text = string.Format("[00FF00]{0}", info.Stamina);
		}
		else {
			staminaNum.text = string.Format("{0}", info.Stamina);
		}
		battleNum.text = string.Format("{0}", info.BattleNum);
		clearNum.text = "クリア回数: " + string.Format("{0}", info.ClearNum);
		
		// interval counts only the elements actually shown, so the visible icons pack to the left
		// with no gaps. For Element = {0, 2, 0, 1, 0, 0}, slot 1 goes to the base x and slot 3 to
		// base x plus one QuestInfo_ItemInterval, while slots 0, 2, 4 and 5 are hidden.
		int interval = 0;
        for (int hid = 0; hid < 6; hid++)
        {
            if (info.Element[hid] > 0)
            {
                elementObject[hid].SetActive(true);
                elementObject[hid].transform.localPosition = new Vector3(
                    Menu_QuestScript.QuestInfoElementBasePosition.x + Menu_QuestScript.QuestInfo_ItemInterval * interval,
                    Menu_QuestScript.QuestInfoElementBasePosition.y,
                    Menu_QuestScript.QuestInfoElementBasePosition.z
                );
                interval++;
            }
            else
            {
                elementObject[hid].SetActive(false);
            }
        }

		// A fixed payout shows one number; otherwise the range is shown as min～max, e.g. 100～300.
		if ( info.GilMin == info.GilMax )
			gilNum.setString( string.Format( "{0}", info.GilMin ) );
		else
			gilNum.setString( string.Format( "{0}～{1}", info.GilMin, info.GilMax ) );
		
        
        // Opening and ending text are joined with a dashed separator. The separator is added
        // whenever ending text exists, so with no opening text the result begins with it.
        string ed = string.Empty;
        if (!string.IsNullOrEmpty(info.QuestOP)){
            ed += info.QuestOP;
        }
        if (!string.IsNullOrEmpty(info.QuestED)){
            ed += "\n\n---------------------------------------------------\n\n";
            ed += info.QuestED;
        }
        oeText.text = ed;
        // Return the story text's scroll view to its start now that its content has changed.
        oeTextDP.ResetPosition();
        oeTextDP.repositionClipping = true;

		/* クリア報酬表示 */

		int num = 0;
		bool isClearBonus = false; // クリアボーナスが一つでもあればtrueにしておく
		
		// With no rewards the whole board is hidden and no clones are made.
		if ( info.QuestReward.Count > 0 )
		{
			clearRewardBoardObject.SetActive(true);
			
			foreach ( Menu_QuestScript.QuestRewardInfo qri in info.QuestReward )
			{
				// Each reward gets its own clone of itemTemplate under clearRewardObject, named
				// RewardItem0, RewardItem1 and so on in list order.
				GameObject item = Instantiate(itemTemplate) as GameObject;
				item.SetActive(true);
				item.transform.parent = clearRewardObject.transform;
				item.name = "RewardItem" + num;
			
				Vector3 pos = Menu_QuestScript.QuestRewardBasePosition;
				// Items fill the grid row by row: the remainder gives the column and the quotient
				// the row. If QuestRewardItemSetSideNum were 4, item 6 would sit in column 2 of
				// row 1.
				int sideNum = num % Menu_QuestScript.QuestRewardItemSetSideNum;
				int verticalNum = num / Menu_QuestScript.QuestRewardItemSetSideNum;
				item.transform.localPosition = new Vector3(
					pos.x + Menu_QuestScript.QuestRewardItemIntervalWidth * sideNum,
					pos.y + Menu_QuestScript.QuestRewardItemIntervalHeight * verticalNum,
					pos.z
				);
				// Assigning transform.parent keeps the clone's world scale and recomputes its
				// local scale, so the template's local scale is copied back afterwards.
				item.transform.localScale = itemTemplate.transform.localScale;
				
				// Set when the reward is labelled as already obtained, so a description further
				// down does not overwrite that label.
				bool isRewardClearText = false;
				// Plate rewards show a job icon from the character atlas instead of an item icon,
				// and their frame uses rarity category 1.
				if ( qri.Type == Define.eItemType.plate )
				{
					m_unit_character tmp_unit = MasterData.UnitCharacterData[qri.Id];
					item.transform.Find("Job").gameObject.SetActive(true);
					item.transform.Find("Job").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
					item.transform.Find("Job").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", tmp_unit.Gid );
					item.transform.Find("Item").gameObject.SetActive(false);
					item.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName( 1, qri.Id );
					item.transform.Find("Name").GetComponent<AutoScaleLabel>().setString( tmp_unit.Name );
					// グレードアイコン
					if( tmp_unit.Grade > 0 )
					{
						item.transform.Find("MemoriaGrade").gameObject.SetActive(true);
                        item.transform.Find("MemoriaGrade").GetComponent<UISprite>().spriteName = MenuCommon.getGradeIconName( tmp_unit );
					}
					else
					{
						item.transform.Find("MemoriaGrade").gameObject.SetActive(false);
					}
					
					// A reward counts as obtained when a capped reward has reached its cap, or
					// when a first-clear reward was already taken. Otherwise the label reads
					// first-clear-only, the cap in units, or nothing. The first three cases hide
					// dmy and the last hides dmy2. The other type branches repeat this chain and
					// only change the counter word of the cap.
					if ( (qri.Limit > 0 && qri.Limit == qri.GetNum) || (qri.IsFirstClearReward && qri.IsAlreadyGetted) )
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = "獲得済み";
						item.transform.Find("dmy").gameObject.SetActive(false);
						isRewardClearText = true;
					}
					else if ( qri.IsFirstClearReward )
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = "初回のみ";
						item.transform.Find("dmy").gameObject.SetActive(false);
					}
					else if ( qri.Limit > 0 )
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = string.Format( "{0}体まで", qri.Limit );
						item.transform.Find("dmy").gameObject.SetActive(false);
					}
					else
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = string.Empty;
						item.transform.Find("dmy2").gameObject.SetActive(false);
					}
				}
				else if ( qri.Type == Define.eItemType.weapon ||  qri.Type == Define.eItemType.ability || qri.Type == Define.eItemType.material )
				{
					// Weapons, abilities and materials share one layout. Only the master table,
					// the icon category passed to GetIconSprName (2, 4 or 9) and the source of the
					// name differ.
					string sprName = string.Empty;
					string name = "";
					int rarity = 0;
					if ( qri.Type == Define.eItemType.weapon )
					{
						m_unit_weapon tmp_weapon = MasterData.UnitWeaponData[qri.Id];
						sprName = MenuCommon.GetIconSprName( 2, qri.Id );
						name = tmp_weapon.Name;
						rarity = tmp_weapon.Rare;
					}
					else if ( qri.Type == Define.eItemType.ability )
					{
						m_unit_ability tmp_ability = MasterData.UnitAbilityData[qri.Id];
						sprName = MenuCommon.GetIconSprName( 4, qri.Id );
						name = tmp_ability.Name;
						rarity = tmp_ability.Rare;
					
					}
					else if ( qri.Type == Define.eItemType.material )
					{
						m_unit_material tmp_material = MasterData.UnitMaterialData[qri.Id];
						sprName = MenuCommon.GetIconSprName( 9, qri.Id );
						name = tmp_material.Name;
						rarity = tmp_material.Rare;
					}
                    item.transform.Find("Job").gameObject.SetActive(false);
                    item.transform.Find("Item").gameObject.SetActive(true);
                    item.transform.Find("Item").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
                    item.transform.Find("Item").GetComponent<UISprite>().spriteName = sprName;
                    item.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName( (int)qri.Type, qri.Id );
					item.transform.Find("Name").GetComponent<AutoScaleLabel>().setString( name );
					item.transform.Find("MemoriaGrade").gameObject.SetActive(false);
					
					if ( (qri.Limit > 0 && qri.Limit == qri.GetNum) || (qri.IsFirstClearReward && qri.IsAlreadyGetted) )
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = "獲得済み";
						item.transform.Find("dmy").gameObject.SetActive(false);
						isRewardClearText = true;
					}
					else if ( qri.IsFirstClearReward )
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = "初回のみ";
						item.transform.Find("dmy").gameObject.SetActive(false);
					}
					else if ( qri.Limit > 0 )
					{
						// For these types the cap is worded with a piece counter instead of the
						// unit counter used for plates.
						item.transform.Find("Text").GetComponent<UILabel>().text = string.Format( "{0}個まで", qri.Limit );
						item.transform.Find("dmy").gameObject.SetActive(false);
					}
					else
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = string.Empty;
						item.transform.Find("dmy2").gameObject.SetActive(false);
					}
				}
				else if ( qri.Type == Define.eItemType.stock )
				{
					// Stock items use icon category 21 and show the master name followed by the
					// quantity and a piece counter.
					item.transform.Find("Job").gameObject.SetActive(false);
					item.transform.Find("Item").gameObject.SetActive(true);
					item.transform.Find("Item").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
                    item.transform.Find("Item").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName(21, qri.Id);
					item.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName( (int)qri.Type, qri.Id );
					item.transform.Find("Name").GetComponent<AutoScaleLabel>().setString(MasterData.UnitStockData[qri.Id].Name + qri.Num + "個");
					item.transform.Find("MemoriaGrade").gameObject.SetActive(false);
					
					if ( (qri.Limit > 0 && qri.Limit == qri.GetNum) || (qri.IsFirstClearReward && qri.IsAlreadyGetted) )
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = "獲得済み";
						item.transform.Find("dmy").gameObject.SetActive(false);
						isRewardClearText = true;
					}
					else if ( qri.IsFirstClearReward )
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = "初回のみ";
						item.transform.Find("dmy").gameObject.SetActive(false);						
					}
					else if ( qri.Limit > 0 )
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = string.Format( "{0}個まで", qri.Limit );
						item.transform.Find("dmy").gameObject.SetActive(false);
					}
					else
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = string.Empty;
						item.transform.Find("dmy2").gameObject.SetActive(false);
					}
				}
				else
				{
					// ギル、ジェム、memoria枠
					string sprName = string.Empty;
					// Currency and slot-expansion rewards use the reward type itself as the icon
					// category and build the name from Num; a type not listed below leaves the
					// name empty.
					string name = string.Empty;
					int rarity = 0;
					sprName = MenuCommon.GetIconSprName((int)qri.Type, qri.Id);
					if (qri.Type == Define.eItemType.gil)
					{
						name = string.Format("{0}ギル", qri.Num); 
					}
					else if (qri.Type == Define.eItemType.gem)
					{
						name = string.Format("{0}ジェム", qri.Num); 
					}
					else if (qri.Type == Define.eItemType.unitExtension)
					{
						name = string.Format("メモリア枠+{0}", qri.Num); 
					}
					else if (qri.Type == Define.eItemType.itemExtension)
					{
						name = string.Format("アイテム枠+{0}", qri.Num); 
					}
                    else if (qri.Type == Define.eItemType.eP)
					{
                        name = string.Format("eP+{0}", qri.Num); 
					}
                    else if (qri.Type == Define.eItemType.mogNut)
                    {
                        name = string.Format("クポの実{0}個", qri.Num);
                    }
					
					item.transform.Find("Job").gameObject.SetActive(false);
					item.transform.Find("Item").gameObject.SetActive(true);
					item.transform.Find("Item").GetComponent<UISprite>().spriteName = sprName;
					item.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName( (int)qri.Type, qri.Id );
					item.transform.Find("Name").GetComponent<AutoScaleLabel>().setString( name );
					item.transform.Find("MemoriaGrade").gameObject.SetActive(false);
					
					if ( (qri.Limit > 0 && qri.Limit == qri.GetNum) || (qri.IsFirstClearReward && qri.IsAlreadyGetted) )
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = "獲得済み";
						item.transform.Find("dmy").gameObject.SetActive(false);
						isRewardClearText = true;
					}
					else if ( qri.IsFirstClearReward )
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = "初回のみ";
						item.transform.Find("dmy").gameObject.SetActive(false);
					}
					else if ( qri.Limit > 0 )
					{
						// For these types the cap is worded as a number of times.
						item.transform.Find("Text").GetComponent<UILabel>().text = string.Format( "{0}回まで", qri.Limit );
						item.transform.Find("dmy").gameObject.SetActive(false);
					}
					else
					{
						item.transform.Find("Text").GetComponent<UILabel>().text = string.Empty;
						item.transform.Find("dmy2").gameObject.SetActive(false);
					}
				}

                // 説明文があり獲得済みでなければ、説明文で上書きする
				if ( !string.IsNullOrEmpty(qri.Info) && !isRewardClearText )
				{
					item.transform.Find("Text").GetComponent<UILabel>().text = qri.Info;
				}
				
				// クリアボーナス
				foreach ( Menu_QuestScript.QuestClearBonus qcb in clear_bonus )
				{
					// Only the first bonus with the same type and id is applied. The gauge shows
					// Numerator/Denominator rounded to one decimal with halves away from zero, so
					// 2/3 gives 0.7 and 1/4 gives 0.3. A Denominator of 0 makes the decimal
					// division throw DivideByZeroException.
					if ( qcb.Type == qri.Type && qcb.Id == qri.Id )
					{
						isClearBonus = true;
						item.transform.Find("DropGauge").gameObject.SetActive(true);
						item.transform.Find("DropGauge/DropGauge_1").GetComponent<UISprite>().fillAmount = System.Convert.ToSingle( System.Math.Round(((decimal)qcb.Numerator / (decimal)qcb.Denominator), 1, System.MidpointRounding.AwayFromZero) );
						break;
					}
				}
				
				num++;
			}
			
			// Done after the loop, once every reward clone is in place.
			clearRewardDP.ResetPosition();
			clearRewardDP.repositionClipping = true;
		}
		else
		{
			clearRewardBoardObject.SetActive(false);
		}
		
		// The bonus legend shows only if at least one reward matched a clear bonus; with no
		// rewards at all it is hidden.
		clearRewardBonusObject.SetActive( isClearBonus );
		
		/* モンスタードロップ情報表示 */
		
		num = 0;
		
		// Drops reuse itemTemplate and the same grid spacing but start from QuestDropBasePosition,
		// and num was reset so their grid begins at the first cell.
		if ( info.QuestDrop.Count > 0 )
		{
			monsterDropBoardObject.SetActive(true);
			
			foreach ( Menu_QuestScript.QuestRewardInfo qri in info.QuestDrop )
			{
				GameObject item = Instantiate(itemTemplate) as GameObject;
				item.SetActive(true);
				item.transform.parent = monsterDropObject.transform;
				item.name = "DropItem" + num;
			
				Vector3 pos = Menu_QuestScript.QuestDropBasePosition;
				int sideNum = num % Menu_QuestScript.QuestRewardItemSetSideNum;
				int verticalNum = num / Menu_QuestScript.QuestRewardItemSetSideNum;
				item.transform.localPosition = new Vector3(
					pos.x + Menu_QuestScript.QuestRewardItemIntervalWidth * sideNum,
					pos.y + Menu_QuestScript.QuestRewardItemIntervalHeight * verticalNum,
					pos.z
				);
				item.transform.localScale = itemTemplate.transform.localScale;
			
				if ( qri.Type == Define.eItemType.plate )
				{
					m_unit_character tmp_unit = MasterData.UnitCharacterData[qri.Id];
					string name;
					// Until a drop has been obtained, its icon and name are replaced by an unknown
					// placeholder, while the rarity frame is still drawn from the real id.
					if ( (bool)qri.IsAlreadyGetted )
					{
						item.transform.Find("Job").gameObject.SetActive(true);
						item.transform.Find("Item").gameObject.SetActive(false);
						item.transform.Find("Job").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
						item.transform.Find("Job").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", tmp_unit.Gid );
						name = tmp_unit.Name;
						
						// グレードアイコン
						if( tmp_unit.Grade > 0 )
						{
							item.transform.Find("MemoriaGrade").gameObject.SetActive(true);
                            item.transform.Find("MemoriaGrade").GetComponent<UISprite>().spriteName = MenuCommon.getGradeIconName( tmp_unit );
						}
						else
						{
							item.transform.Find("MemoriaGrade").gameObject.SetActive(false);
						}
					}
					else
					{
						item.transform.Find("Job").gameObject.SetActive(false);
						item.transform.Find("Item").gameObject.SetActive(true);
						item.transform.Find("Item").GetComponent<UISprite>().spriteName = "Slot_Unknown_Item_00";
						name = "?????";
						item.transform.Find("MemoriaGrade").gameObject.SetActive(false);
					}
					item.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName( 1, qri.Id );
					item.transform.Find("Name").GetComponent<AutoScaleLabel>().setString( name );
					// Drop items never show a cap or description, so every handled type clears the
					// text and hides dmy2.
					item.transform.Find("Text").GetComponent<UILabel>().text = string.Empty;
					item.transform.Find("dmy2").gameObject.SetActive(false);
				}
				else if ( qri.Type == Define.eItemType.weapon ||  qri.Type == Define.eItemType.ability || qri.Type == Define.eItemType.material )
				{
					string sprName = string.Empty;
					string name = string.Empty;
					int rarity = 0;
					if ( qri.Type == Define.eItemType.weapon )
					{
						m_unit_weapon tmp_weapon = MasterData.UnitWeaponData[qri.Id];
						if ( (bool)qri.IsAlreadyGetted )
						{
							sprName = MenuCommon.GetIconSprName( 2, qri.Id );
							name = tmp_weapon.Name;
						}
						else
						{
							// The placeholder variant comes from the id's thousands part, e.g. id
							// 2034 gives Slot_Unknown_Arms_02; materials use the same rule.
							sprName = string.Format("Slot_Unknown_Arms_{0:D2}",(qri.Id/1000));
							name = "?????";
						}
						rarity = tmp_weapon.Rare;
					}
					else if ( qri.Type == Define.eItemType.ability )
					{
						m_unit_ability tmp_ability = MasterData.UnitAbilityData[qri.Id];
						if ( (bool)qri.IsAlreadyGetted )
						{
							sprName = MenuCommon.GetIconSprName( 4, qri.Id );
							name = tmp_ability.Name;
						}
						else
						{
							// The id's thousands part picks the placeholder: 0, 1 and 2 map to
							// three fixed sprites and any higher value maps to the fourth.
							switch(qri.Id/1000){
							case 0:
								sprName = "Slot_Unknown_Magic_00";
								break;
							case 1:
								sprName = "Slot_Unknown_Beast_00";
								break;
							case 2:
								sprName = "Slot_Unknown_Assist_00";
								break;
							default:
								sprName = "Slot_Unknown_Protect_00";
								break;
							}
							name = "?????";
						}
						rarity = tmp_ability.Rare;
					
					}
					else if ( qri.Type == Define.eItemType.material )
					{
						m_unit_material tmp_material = MasterData.UnitMaterialData[qri.Id];
						if ( (bool)qri.IsAlreadyGetted )
						{
							sprName = MenuCommon.GetIconSprName( 9, qri.Id );
							name = tmp_material.Name;
						}
						else
						{
							sprName = string.Format("Slot_Unknown_Item_{0:D2}",(qri.Id/1000));
							name = "?????";
						}
						rarity = tmp_material.Rare;
					}
					item.transform.Find("Job").gameObject.SetActive(false);
					item.transform.Find("Item").gameObject.SetActive(true);
					// The item atlas is only assigned for known drops; a placeholder sprite name
					// is looked up in whatever atlas the Item sprite already has.
					if ( (bool)qri.IsAlreadyGetted )
					{
						item.transform.Find("Item").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
					}
					item.transform.Find("Item").GetComponent<UISprite>().spriteName = sprName;
					item.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName( (int)qri.Type, qri.Id );
					item.transform.Find("Name").GetComponent<AutoScaleLabel>().setString( name );
					item.transform.Find("MemoriaGrade").gameObject.SetActive(false);
					item.transform.Find("Text").GetComponent<UILabel>().text = string.Empty;
					item.transform.Find("dmy2").gameObject.SetActive(false);

				}
				else if ( qri.Type == Define.eItemType.stock )
				{
					item.transform.Find("Job").gameObject.SetActive(false);
					item.transform.Find("Item").gameObject.SetActive(true);
					if ( (bool)qri.IsAlreadyGetted )
					{
						item.transform.Find("Item").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
                        item.transform.Find("Item").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName(21, qri.Id);
						item.transform.Find("Name").GetComponent<AutoScaleLabel>().setString(MasterData.UnitStockData[qri.Id].Name + qri.Num + "個");
					}
					else
					{
						item.transform.Find("Item").GetComponent<UISprite>().spriteName = "Slot_Unknown_Item_00";
						item.transform.Find("Name").GetComponent<AutoScaleLabel>().setString("?????");
					}

					item.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName( (int)qri.Type, qri.Id );
					item.transform.Find("Text").GetComponent<UILabel>().text = string.Empty;
					item.transform.Find("dmy2").gameObject.SetActive(false);
				}
				
				// num also advances for drop types that no branch handles, so such items keep the
				// template's default contents but still take a grid cell.
				num++;
			}
			
			monsterDropDP.ResetPosition();
			monsterDropDP.repositionClipping = true;
		}
		else
		{
			monsterDropBoardObject.SetActive(false);
		}
		
		// タブ=>ミッション対象設定
		if ( info.QuestMission.Count > 0 )
		{
			// With missions, the mission tab is enabled and clickable and the list is filled.
			// Without missions, the tab is disabled and its collider is turned off so it cannot be
			// pressed, and the list is left as it was.
			missionEnableManager.setEnabled(true);
			missionCollider.enabled = true;
			missionManager.setItems( info.QuestMission, true );
		}
		else
		{
			missionEnableManager.setEnabled(false);
			missionCollider.enabled = false;
		}
		
		// タブ=>リワードをデフォルトで押下したことにしておく
		pushRewardTab();
	}

    //==============================================================================
    // タブボタンプッシュイベント
    //==============================================================================
    //-------------------------
    // リワードタブ
    //-------------------------
    private void pushRewardTab()
    {
        if (this.tabMode != 0)
        {
            // Show only the reward tab highlight and reward content; the story and mission
            // handlers below do the same for their own tab.
            this.tabMode = Menu_QuestScript.InfoTabMode.Reward;
            this.tab_Reward.SetActive(true);
            this.tab_Story.SetActive(false);
            this.tab_Mission.SetActive(false);

            this.rewardInfo.SetActive(true);
            this.storyWindow.SetActive(false);
            this.missionList.SetActive(false);
        }
    }
    //-------------------------
    // ストーリータブ
    //-------------------------
    private void pushStoryTab()
    {
        // Pressing the tab that is already shown does nothing.
        if (this.tabMode != Menu_QuestScript.InfoTabMode.Story)
        {
            this.tabMode = Menu_QuestScript.InfoTabMode.Story;
            this.tab_Reward.SetActive(false);
            this.tab_Story.SetActive(true);
            this.tab_Mission.SetActive(false);

            this.rewardInfo.SetActive(false);
            this.storyWindow.SetActive(true);
            this.missionList.SetActive(false);
        }
    }
    //-------------------------
    // ミッションタブ
    //-------------------------
    private void pushMissionTab()
    {
        if (this.tabMode != Menu_QuestScript.InfoTabMode.Mission)
        {
            this.tabMode = Menu_QuestScript.InfoTabMode.Mission;
            this.tab_Reward.SetActive(false);
            this.tab_Story.SetActive(false);
            this.tab_Mission.SetActive(true);

            this.rewardInfo.SetActive(false);
            this.storyWindow.SetActive(false);
            this.missionList.SetActive(true);
        }
    }
}
