/*
 * Holds the shared state and scene references for the party menu and its fusion, alchemy, skill
 * fusion, over fusion, plus fusion and mystic screens, and runs the per-frame waits that finish
 * those screens' result effects. Awake looks up each sub-screen under this component's own
 * hierarchy by a fixed path and stores it in a static field, so other code reaches it through the
 * class. Awake also hooks the preset tabs, top menus and window buttons up through wireMenuItem
 * and UIButtonMessage. Most selection, material and cost data sits in static properties, so it
 * lasts across screen changes and is shared by every instance. Update polls flags that are raised
 * outside it: a pending illustration swap, tutorial cursors waiting for a message to close, and
 * one flag per effect type. Once an effect's sprite animations have all stopped, Update closes the
 * input mask and loads the Menu_Fusion scene.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// パーティメニューの操作を司るスクリプトクラス
/// </summary>
public partial class Menu_PartyScript : BodyMenuBase
{
	/// <summary>
	/// Assigned in Awake to the GameObject this component sits on. Because it is static, it refers
	/// to the last instance that ran Awake and is null before any instance has run it.
	/// </summary>
	private static GameObject menuPartyScriptObject;

	/// <summary>
	/// Read-only for other scripts. It returns null if read before Awake has run.
	/// </summary>
	public static GameObject MenuPartyScriptObject
	{
		get { return menuPartyScriptObject; }
	}

	/// <summary>
	/// These static references are filled once in Awake by transform.Find paths relative to this
	/// object and are used later without another lookup. If a child is renamed in the scene, Find
	/// returns null and taking .gameObject on it throws during Awake.
	/// </summary>
	private static GameObject partyTopMenuObject;
	private static GameObject partyOrganizeRootObject;

	/// <summary>
	/// Parent of the status pages, the premium skill pages and the character illustration. Awake
	/// must find it before those children, and Update reads CharaIllust and IllustExpansionIcon
	/// under it.
	/// </summary>
	private static GameObject slotEquipEditMenuObject;

	/// <summary>
	/// The FusionRecipeSelect window. RecipeList holds the entries, and FusionRecipeTemplate is the
	/// entry prototype, wired in Awake as a FusionRecipe item with index -1.
	/// </summary>
	private static GameObject recipeListObject;
	private static GameObject recipeListParent;
	private static GameObject recipeItemTemplate;

	/// <summary>
	/// Every one of these is a child of the FusionConfirm_Ex window. The gil cost label and the
	/// error text sit inside its FusionMaterialWindow.
	/// </summary>
	private static GameObject exFusionMenuObject;
	private static GameObject exFusionPowerUpObject;
	private static GameObject exFusionSlotPlusObject;
	private static GameObject exFusionItemTemplate;
	private static GameObject exFusionItemsParent;
	private static GameObject exFusionGilCost;
	private static GameObject exFusionErrorText;
	private static GameObject exFusionStartButton;

	/// <summary>
	/// Same layout as the fusion recipe list, under AlchemyRecipeSelect with an
	/// AlchemyRecipeTemplate prototype.
	/// </summary>
	private static GameObject alchemyRecipeListObject;
	private static GameObject alchemyRecipeListParent;
	private static GameObject alchemyRecipeItemTemplate;

	/// <summary>
	/// Children of the Alchemy window. Its per-element count labels are kept apart, in
	/// alchemyElementCost.
	/// </summary>
	private static GameObject alchemyMenuObject;
	private static GameObject alchemyPowerUpObject;
	private static GameObject alchemySlotPlusObject;
	private static GameObject alchemyItemTemplate;
	private static GameObject alchemyItemsParent;
	private static GameObject alchemyErrorText;
	private static GameObject alchemyStartButton;

	/// <summary>
	/// Top-level windows under Anchor for quest start and for running fusion and alchemy.
	/// </summary>
	private static GameObject startingQuestObject;
	private static GameObject execFusionObject;
	private static GameObject execAlchemyObject;

	// スキル錬成
	private static GameObject skillFusionRecipeListObject;
	private static GameObject skillFusionRecipeListParent;
	private static GameObject skillFusionRecipeItemTemplate;
	private static GameObject skillFusionMenuObject;

	// ステータス
	private static GameObject statusPage1Object;
	/// <summary>
	/// The two pages of StatusScroll inside the slot equip editor.
	/// </summary>
	private static GameObject statusPage2Object;

	// オーバー錬成
	private static GameObject overFusionMenuObject;

	// プラス錬成
	private static GameObject plusFusionMenuObject;

	/// <summary>
	/// Top menus of each feature. Awake wires their TopItem children: five for fusion, four for
	/// alchemy, three for over fusion and mystic, and two for skill fusion.
	/// </summary>
	private static GameObject fusionTopMenuObject;
	private static GameObject alchemyTopMenuObject;
	private static GameObject skillFusionTopMenuObject;
	private static GameObject premiumSkillFusionMenuObject;
	private static GameObject overFusionTopMenuObject;

	private static GameObject mysticTopMenuObject;
	/// <summary>
	/// PremiumSkill/Page1 to Page5 under the slot equip editor, each looked up separately.
	/// </summary>
	private static GameObject premiumPage1Object;
	private static GameObject premiumPage2Object;
	private static GameObject premiumPage3Object;
	private static GameObject premiumPage4Object;
	private static GameObject premiumPage5Object;
	private static GameObject mysticRecycleMenuObject;

	/// <summary>
	/// The plus fusion over-limit window. The template and parent on the next lines come from the
	/// plus fusion material window, not from this one.
	/// </summary>
	private static GameObject plusUpOverLimitObject;
	private static GameObject plusUpItemTemplate;
	private static GameObject plusUpItemsParent;

	/// <summary>
	/// 選択中のアイテムID（装備アイテム着脱での連携用）
	/// </summary>
	private static string selectItemID;

	public static string SelectItemID
	{
		get { return selectItemID; }
		set { selectItemID = value; }
	}

	/// <summary>
	/// 装備編集での装備解除ボタン表示フラグ
	/// </summary>
	private static bool isSetRemoveButton;

	public static bool IsSetRemoveButton
	{
		get { return isSetRemoveButton; }
		set { isSetRemoveButton = value; }
	}

	/// <summary>
	/// 装備編集での装備外し黒ボタン表示フラグ
	/// </summary>
	private static bool isSetRemoveButtonBlack;

	public static bool IsSetRemoveButtonBlack
	{
		get { return isSetRemoveButtonBlack; }
		set { isSetRemoveButtonBlack = value; }
	}

	/// <summary>
	/// パーティ編集にてスロットキャラ選択時、表記フラグ(True表 False裏)
	/// </summary>
	private static bool isPartyMemberFront;
	
	/// <summary>
	/// パーティ編集にてスロットキャラ選択時、表記フラグ(True表 False裏)
	/// </summary>
	public static bool IsPartyMemberFront
	{
		get { return isPartyMemberFront; }
		set { isPartyMemberFront = value; }
	}

	/// <summary>
	/// ステータス表示をするキャラ
	/// </summary>
	private static u_character selectStatusDetail;
	
	public static u_character SelectStatusDetail
	{
		get { return selectStatusDetail; }
		set { selectStatusDetail = value; }
	}

	/// <summary>
	/// 錬成選択されたキャラ
	/// </summary>
	public static u_character FusionTarget { get; set; }

	/// <summary>
	/// Static, like the other selection properties here, so a value stays set across screen changes
	/// until some code overwrites it.
	/// </summary>
	public static u_character OldFusionTarget { get; set; }

	public static List<m_recipe_fusion> FusionRecipeList { get; set; }

	/// <summary>
	/// 精錬選択された装備
	/// </summary>
	public static u_item AlchemyTarget { get; set; }

	public static u_item OldAlchemyTarget { get; set; }

	public static u_stock AlchemyTargetStock { get; set; }

	public static u_stock OldAlchemyTargetStock { get; set; }

	public static List<m_recipe_alchemy> AlchemyRecipeList { get; set; }

	public static int SelectRecipeIndex { get; set; }

	/// <summary>
	/// 錬成・精錬時の素材のIDキー・カウントデータの辞書
	/// </summary>
	public static Dictionary<int, RecipeMaterial> MaterialBox { get; set; }

	// 見ためはキャラだがアイテムとして扱うキャラのリスト
	public static List<u_character> NonMaterialList_Character { get; set; }
	/// <summary>
	/// Item counterpart of NonMaterialList_Character.
	/// </summary>
	public static List<u_item> NonMaterialList_Item { get; set; }

	public static int SelectMaterialBoxIndex { get; set; }

	public static uint FusionCost { get; set; }

	public static List<uint> AlchemyCost { get; set; }

	/// <summary>
	/// Selects which effect Update waits on after a fusion. When true, Update waits on
	/// ExFusionEffect's enshutu_EXfusion; when false, on FusionEffect's enshutu_fusion.
	/// </summary>
	public static bool IsExFusion { get; set; }

	/// <summary>
	/// In Update's alchemy wait, true selects SpAlchemyEffect's enshutu_SPrenkin and false selects
	/// AlchemyEffect's enshutu_renkin.
	/// </summary>
	public static bool IsSpecialAlchemy { get; set; }

	public static MasterData.RecipeItemKind SelectMatKind { get; set; }

	public static int SelectMatID { get; set; }

	public static int SelectMatParam { get; set; }

	public static bool IsNotEnoughMaterial { get; set; }

	public static int SellPrice { get; set; }

	public static int SellPoint { get; set; }

	/// <summary>
	/// Same shape as MaterialBox: an int key mapped to a RecipeMaterial.
	/// </summary>
	public static Dictionary<int, RecipeMaterial> TempMaterialBox { get; set; }

	// スキル錬成システム
	public static u_character SkillFusionMat { get; set; }

	public static u_item SkillFusionMatMaterial { get; set; }

	// オーバー錬成システム
	public static u_character OverFusionMat { get; set; }

	public static List<u_item> OverFusionMatMaterial { get; set; }

	public static int OverFusionExecNum { get; set; }

	public static int OverFusionExecNumBefore { get; set; }

	public static List<u_item> PremiumSkillFusionMaterial { get; set; }

	public static bool IsNoMaterialRecipe { get; set; }
	
	public static bool IsFirstGuestSelect { get; set; }

	public static List<m_yakata_memoria> FixParty { get; set; }

	/// <summary>
	/// Backed by tutorialCursorCheckFlag, which Update polls. Set it to true together with
	/// TutorialCursorObject to make that object appear once the tutorial message ends.
	/// </summary>
	public static bool TutorialCursorCheckFlag
	{
		get { return tutorialCursorCheckFlag; }
		set { tutorialCursorCheckFlag = value; }
	}

	/// <summary>
	/// Update activates this object and then sets it back to null, so each assignment shows it at
	/// most once.
	/// </summary>
	public static GameObject TutorialCursorObject
	{
		get { return tutorialCursorObject; }
		set { tutorialCursorObject = value; }
	}

	/// <summary>
	/// Read-only view of the static fusionSkillID, which starts at 0.
	/// </summary>
	public static int FusionSkillID { get { return fusionSkillID; } }

	public static bool IsLeaderSelect { get; set; }

	public static bool SkipLeaderReopen { get; set; }

	public static int LongtapIndex { get; set; }

	public static bool IsCreateMystic { get; set; }

	public static bool IsSlotOver { get; set; }

	public static bool IsReturnSupport { get; set; }

	public static bool MatInitFlag;

	private static CatalogSortType catalogSortType;

	/// <summary>
	/// Three separate reverse-order flags: a general one, one for the temporary character list and
	/// one for the temporary item list. All start false.
	/// </summary>
	private static bool catalogSortReverse = false;
	private static bool catalogSortReverse_TempChara = false;
	private static bool catalogSortReverse_TempItem = false;

	/// <summary>
	/// Effect wait flags polled each frame by Update. Update clears one only when its effect object
	/// exists and none of that object's child animations is playing, so a flag left true with no
	/// effect object keeps Update waiting.
	/// </summary>
	private static bool isWaitingFusionEffect = false;
	private static bool isWaitingAlchemyEffect = false;
	private static bool isWaitingSkillFusionEffect = false;
	private static bool isWaitingOverFusionEffect = false;
	private static bool isWaitingPremiumSkillFusionEffect = false;
	private static bool isWaitingPlusFusionEffect = false;
	private static bool isWaitingPlusFusionOverLimitEffect = false;

	/// <summary>
	/// Mode flags. They are public static fields and start false.
	/// </summary>
	public static bool IsExabattlia = false;
	public static bool IsEndless = false;
	public static bool IsEndlessReEntry = false;
	public static bool IsChocoboDungeon = false;
	
	private bool dispPageOne = true;
	private bool dispPremiumPageOne = true;

	/// <summary>
	/// Starts true. Being static, it keeps its value between menu openings until something
	/// reassigns it.
	/// </summary>
	public static bool IsInitializeFilter = true;

	public System.Collections.Generic.List<UnityEngine.GameObject> illustHideObject;
	public System.Collections.Generic.List<UnityEngine.GameObject> illustHideNoFriendObject;

	private bool tempMaterialKeepFlag;

	private bool isCharacter;
	private bool isIllustMode;
	private bool isStartLeaderExtDispMode;
	private bool isStartFriendExtDispMode;
	private bool isEditLeaderExtDispMode;

	public static bool IsYakata = false;
	public static bool UseFixParty = true;

	private bool isQuestStartEdit;

	// マテリアルの実態
	private u_item recycleMatItem;

	private bool tutorialCommonCursorCheckFlag;
	public WeaponMasteryTop weaponMasteryTop;
	/// <summary>
	/// 武器錬成用素材
	/// </summary>
	public WeaponMasteryMaterial weaponMasteryMaterial;
	
	// キャラ強化プレミアム装備スキル
	public GameObject cosmosPremiumTop;
	public GameObject cosmosPremiumTemplate;
	/// <summary>
	/// Starts as an empty list rather than null.
	/// </summary>
	List<UnityEngine.GameObject> cosmosPremiumPageObject = new List<UnityEngine.GameObject>();
	private Menu_PartyScript.StatusTabType statusTabMode;

	private bool isSkillFusionTarget;
	private static int fusionSkillID = 0;

	private bool loadCharaIllust;

	private float statusPageMove;
	private float premiumPageMove;
	private int cosmosPremiumPageNum;
	private int dispCosmosPage;

	private bool isNormalAlchemy;

	// 錬成エフェクト
	private List<Texture2D> effectTextureList = new List<Texture2D>();

	// マテリアルウインドウ開閉時に一時変更したメニューテクスチャを保持
	public UnityEngine.Texture fusionTex;
	public UnityEngine.Texture plusfusionTex;

	// プラス合成オーバー時選択キャラ配列
	private System.Collections.Generic.List<u_character> plusUpOverLimitMat;
	/// <summary>
	/// Returns the list reference itself, so callers can change its contents.
	/// </summary>
	public System.Collections.Generic.List<u_character> PlusUpOverLimitMat { get { return this.plusUpOverLimitMat; } }
	
	//個別 JbExpSkill
	public UnityEngine.GameObject jslvButtonTemplate;
	
	private System.Collections.Generic.List<string> statusSkillInfo;
	private int statusSkillPageNum;
	public UILabel statusJobskillInfo;
	public UILabel statusJobskillPage;
	
	private System.Collections.Generic.List<m_unit_job_skill_memento_info> statusSkillInfoMemento;
	
	private System.Collections.Generic.List<string> fusionSkillInfo;
	private int fusionSkillPageNum;
	public AutoScaleLabel fusionJobskillInfo;
	public UILabel fusionJobskillPage;
	
	public UnityEngine.GameObject fusionPrePageCursor;
	public UnityEngine.GameObject fusionNextPageCursor;
	
	public UnityEngine.GameObject jsMementoRoot;
	public UILabel jsMementoCategory;
	public UILabel jsMementoInfo;
	
	
	/// <summary>
	/// Runs before this component's first Update, so every lookup below is ready when Update reads
	/// it. The order of the lookups matters: child lookups go through parents found just before
	/// them, for example statusPage1Object through slotEquipEditMenuObject.
	/// </summary>
	private void Awake()
    {
		menuPartyScriptObject = this.gameObject;
		
		partyTopMenuObject = this.gameObject.transform.Find("Anchor/PartyMenu_Top").gameObject;
		partyOrganizeRootObject = this.gameObject.transform.Find("Anchor/PartyEditMain").gameObject;
		
		slotEquipEditMenuObject = this.gameObject.transform.Find("Anchor/CharacterSlotEquipEdit").gameObject;

		statusPage1Object = slotEquipEditMenuObject.transform.Find("StatusScroll/Status_Page1").gameObject;
		statusPage2Object = slotEquipEditMenuObject.transform.Find("StatusScroll/Status_Page2").gameObject;

		recipeListObject = this.gameObject.transform.Find("Anchor/FusionRecipeSelect").gameObject;
		recipeListParent = recipeListObject.transform.Find("RecipeList").gameObject;
		recipeItemTemplate = recipeListObject.transform.Find("FusionRecipeTemplate").gameObject;

		exFusionMenuObject = this.gameObject.transform.Find("Anchor/FusionConfirm_Ex").gameObject;
		exFusionPowerUpObject = exFusionMenuObject.transform.Find("PowerUpInfo").gameObject;
		exFusionSlotPlusObject = exFusionMenuObject.transform.Find("SlotPlusInfo").gameObject;
		exFusionItemTemplate = exFusionMenuObject.transform.Find("MaterialTemplate").gameObject;
		exFusionItemsParent = exFusionMenuObject.transform.Find("Materials").gameObject;
		exFusionGilCost = exFusionMenuObject.transform.Find("FusionMaterialWindow/Window/Gil/Num").gameObject;
		exFusionErrorText = exFusionMenuObject.transform.Find("FusionMaterialWindow/ErrorText").gameObject;
		exFusionStartButton = exFusionMenuObject.transform.Find("FusionButton").gameObject;

		alchemyRecipeListObject = this.gameObject.transform.Find("Anchor/AlchemyRecipeSelect").gameObject;
		alchemyRecipeListParent = alchemyRecipeListObject.transform.Find("RecipeList").gameObject;
		alchemyRecipeItemTemplate = alchemyRecipeListObject.transform.Find("AlchemyRecipeTemplate").gameObject;

		alchemyMenuObject = this.gameObject.transform.Find("Anchor/Alchemy").gameObject;
		alchemyPowerUpObject = alchemyMenuObject.transform.Find("PowerUpInfo").gameObject;
		alchemySlotPlusObject = alchemyMenuObject.transform.Find("SlotPlusInfo").gameObject;
		alchemyItemTemplate = alchemyMenuObject.transform.Find("MaterialTemplate").gameObject;
		alchemyItemsParent = alchemyMenuObject.transform.Find("Materials").gameObject;
		// Cleared first so that the list ends with exactly six entries, for Element_0 through
		// Element_5, even if it already held items.
		alchemyElementCost.Clear();
		for (int i = 0; i < 6; ++i)
		{
			// Example: i = 2 builds the path
			// FusionMaterialWindow/Window/Element/Element_2/Ele2_Num.
			alchemyElementCost.Add(alchemyMenuObject.transform.Find("FusionMaterialWindow/Window/Element/Element_" + i + "/Ele" + i + "_Num").gameObject);
		}
		alchemyErrorText = alchemyMenuObject.transform.Find("FusionMaterialWindow/ErrorText").gameObject;
		alchemyStartButton = alchemyMenuObject.transform.Find("FusionButton").gameObject;

		startingQuestObject = this.gameObject.transform.Find("Anchor/PartyEditQuestStarting").gameObject;
		execFusionObject = this.gameObject.transform.Find("Anchor/ExecFusion").gameObject;
		execAlchemyObject = this.gameObject.transform.Find("Anchor/ExecAlchemy").gameObject;

		// スキル錬成
		skillFusionRecipeListObject = this.gameObject.transform.Find("Anchor/SkillFusionRecipe").gameObject;
		skillFusionRecipeListParent = skillFusionRecipeListObject.transform.Find("RecipeList").gameObject;
		skillFusionRecipeItemTemplate = skillFusionRecipeListObject.transform.Find("SkillFusionRecipeTemplate").gameObject;
		skillFusionMenuObject = this.gameObject.transform.Find("Anchor/SkillFusionMaterialWindow").gameObject;

		// オーバー錬成
		overFusionMenuObject = this.gameObject.transform.Find("Anchor/OverFusionMaterialWindow").gameObject;

		fusionTopMenuObject = this.gameObject.transform.Find("Anchor/PartyMenu_FusionMain").gameObject;
		alchemyTopMenuObject = this.gameObject.transform.Find("Anchor/PartyMenu_AlchemyMain").gameObject;
		skillFusionTopMenuObject = this.gameObject.transform.Find("Anchor/PartyMenu_SkillFusionMain").gameObject;
		premiumSkillFusionMenuObject = this.gameObject.transform.Find("Anchor/PremiumSkillFusionMaterialWindow").gameObject;
		overFusionTopMenuObject = this.gameObject.transform.Find("Anchor/PartyMenu_OverFusionMain").gameObject;

		// プラス錬成
		plusFusionMenuObject = this.gameObject.transform.Find("Anchor/PlusFusionMaterialWindow").gameObject;

		mysticTopMenuObject = this.gameObject.transform.Find("Anchor/PartyMenu_MysticMain").gameObject;
		premiumPage1Object = slotEquipEditMenuObject.transform.Find("PremiumSkill/Page1").gameObject;
		premiumPage2Object = slotEquipEditMenuObject.transform.Find("PremiumSkill/Page2").gameObject;
		premiumPage3Object = slotEquipEditMenuObject.transform.Find("PremiumSkill/Page3").gameObject;
		premiumPage4Object = slotEquipEditMenuObject.transform.Find("PremiumSkill/Page4").gameObject;
		premiumPage5Object = slotEquipEditMenuObject.transform.Find("PremiumSkill/Page5").gameObject;
		mysticRecycleMenuObject = this.gameObject.transform.Find("Anchor/RecycleWeapon").gameObject;

		plusUpOverLimitObject = this.gameObject.transform.Find("Anchor/PlusFusionOverLimitWindow").gameObject;
		// Template and parent are found under plusFusionMenuObject, so this line must stay after
		// that object's lookup.
		plusUpItemTemplate = plusFusionMenuObject.transform.Find("MaterialTemplate").gameObject;
		plusUpItemsParent = plusFusionMenuObject.transform.Find("Materials").gameObject;

		// All four draggable lists share the main menu's one scroll bar.
		// MainMenuScript.ScrollBarObject must already exist when this Awake runs.
		recipeListObject.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		alchemyRecipeListObject.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		skillFusionRecipeListObject.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		// Reads the public weaponMasteryTop field, which must already hold a reference when Awake
		// runs, or this line throws.
		weaponMasteryTop.transform.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();

		// The preset tabs and the leader button live under MainMenuScript's PartyPresetTabObject,
		// outside this component's hierarchy.
		UIButtonMessage tab0 = MainMenuScript.PartyPresetTabObject.transform.Find("ListTab_0/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage tab1 = MainMenuScript.PartyPresetTabObject.transform.Find("ListTab_1/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage tab2 = MainMenuScript.PartyPresetTabObject.transform.Find("ListTab_2/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage tab3 = MainMenuScript.PartyPresetTabObject.transform.Find("ListTab_3/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage tab4 = MainMenuScript.PartyPresetTabObject.transform.Find("ListTab_4/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage leaderButton = MainMenuScript.PartyPresetTabObject.transform.Find("Leader/Button").GetComponent<UIButtonMessage>();

		// UIButtonMessage sends the message named in functionName to its target. Each string below
		// must therefore match a method on a component of this GameObject, so renaming a handler
		// also means changing its string here.
		tab0.target = tab1.target = tab2.target = tab3.target = tab4.target = leaderButton.target = base.gameObject;
		tab0.functionName = "pushTab0";
		tab1.functionName = "pushTab1";
		tab2.functionName = "pushTab2";
		tab3.functionName = "pushTab3";
		tab4.functionName = "pushTab4";
		leaderButton.functionName = "pushLeaderSet";

		// The tops' buttons (TopItem + number), the party's plates (Plate_ + slot), the screens' entry
		// templates, slots and start buttons (-1): menu items, wired in the scene.
		for (int i = 0; i < 5; i++)
		{
			// The index limits inside this one loop give each top its item count. i runs 0 to 4
			// for the party and fusion tops, 0 to 3 for the plates and alchemy, 0 to 2 for over
			// fusion and mystic, and 0 to 1 for skill fusion.
			wireMenuItem(partyTopMenuObject, "TopItem" + i, MenuCommon.MenuType.Party, i);
			wireMenuItem(fusionTopMenuObject, "TopItem" + i, MenuCommon.MenuType.FusionTop, i);
			if (i < 4)
			{
				wireMenuItem(partyOrganizeRootObject, "Plate_" + i, MenuCommon.MenuType.PartyOrganizeRoot, i);
				wireMenuItem(alchemyTopMenuObject, "TopItem" + i, MenuCommon.MenuType.AlchemyTop, i);
			}
			if (i < 3)
			{
				wireMenuItem(overFusionTopMenuObject, "TopItem" + i, MenuCommon.MenuType.OverFusionTop, i);
				wireMenuItem(mysticTopMenuObject, "TopItem" + i, MenuCommon.MenuType.MysticMain, i);
			}
			if (i < 2)
			{
				wireMenuItem(skillFusionTopMenuObject, "TopItem" + i, MenuCommon.MenuType.SkillFusionTop, i);
			}
		}
		// The same menu type can be given to both an entry template and its start button, for
		// example AlchemyDetail and FusionDetail, and both pass -1.
		wireMenuItem(recipeItemTemplate, MenuCommon.MenuType.FusionRecipe, -1);
		wireMenuItem(alchemyRecipeItemTemplate, MenuCommon.MenuType.AlchemyRecipe, -1);
		wireMenuItem(alchemyItemTemplate, MenuCommon.MenuType.AlchemyDetail, -1);
		wireMenuItem(alchemyStartButton, MenuCommon.MenuType.AlchemyDetail, -1);
		wireMenuItem(skillFusionRecipeItemTemplate, MenuCommon.MenuType.SkillFusionRecipe, -1);
		// The skill fusion window uses three indices: 0 for the memoria slot, -2 for the prism
		// picture and -1 for the start button.
		wireMenuItem(skillFusionMenuObject.transform.Find("MaterialMemoria").gameObject, MenuCommon.MenuType.SkillFusionMain, 0);
		wireMenuItem(skillFusionMenuObject.transform.Find("PictPrism").gameObject, MenuCommon.MenuType.SkillFusionMain, -2);
		wireMenuItem(skillFusionMenuObject.transform.Find("SkillFusionButton").gameObject, MenuCommon.MenuType.SkillFusionMain, -1);
		wireMenuItem(plusUpItemTemplate, MenuCommon.MenuType.PlusFusionMain, -1);
		wireMenuItem(plusFusionMenuObject.transform.Find("OverFusionButton").gameObject, MenuCommon.MenuType.PlusFusionMain, -1);
		wireMenuItem(plusUpOverLimitObject.transform.Find("OverFusionButton").gameObject, MenuCommon.MenuType.PlusFusionOverLimit, -1);
		wireMenuItem(exFusionItemTemplate, MenuCommon.MenuType.FusionDetail, -1);
		wireMenuItem(exFusionStartButton, MenuCommon.MenuType.FusionDetail, -1);
		// Here the over fusion memoria slot takes -2, unlike the 0 given to the skill fusion
		// memoria slot.
		wireMenuItem(overFusionMenuObject.transform.Find("MaterialMemoria").gameObject, MenuCommon.MenuType.OverFusionMain, -2);
		wireMenuItem(overFusionMenuObject.transform.Find("OverFusionButton").gameObject, MenuCommon.MenuType.OverFusionMain, -1);
		wireMenuItem(premiumSkillFusionMenuObject.transform.Find("SkillFusionButton").gameObject, MenuCommon.MenuType.PremiumSkillFusionMain, -1);
	}
	
	/// <summary>
	/// Runs each frame. Each block below tests its own flag, so several blocks can act in the same
	/// frame, and the illustration swap runs before the tutorial and effect checks.
	/// </summary>
	private void Update()
	{
		// loadCharaIllust is raised elsewhere in the class. The swap waits until AssetLoader
		// reports that loading has ended, then runs once.
		if (loadCharaIllust && AssetLoader.IsLoadEnd())
		{
			GameObject illustPremium = slotEquipEditMenuObject.transform.Find("CharaIllust/PremiumIllust").gameObject;
			GameObject illustStandard = slotEquipEditMenuObject.transform.Find("CharaIllust/StandardIllust").gameObject;
			GameObject illustButton = slotEquipEditMenuObject.transform.Find("IllustExpansionIcon").gameObject;
			// The atlas is chosen by the selected character's gid, so selectStatusDetail must be
			// set before the flag is raised.
			illustPremium.GetComponent<UISprite>().atlas = AssetLoader.GetCharaIllustAtlas(selectStatusDetail.getGid());
			string premiumSuffix = String.Empty;
			// A Kind of 6 in the unit master data adds the "e" suffix. Example: gid 7 gives
			// Illust_Job_007, or Illust_Job_007e when Kind is 6. D3 pads to three digits, and
			// wider gids print in full.
			if (MasterData.UnitCharacterData[selectStatusDetail.getMasterID()].Kind == 6)
			{
				premiumSuffix = "e"; // プレミアムイラストに付ける差分
			}
			illustPremium.GetComponent<UISprite>().spriteName = String.Format("Illust_Job_{0:D3}" + premiumSuffix, selectStatusDetail.getGid());
			// A null atlas sprite means the premium atlas has no sprite by that name. The standard
			// sprite (Menu_Job_007_0 for gid 7) is then shown from the common character atlas, and
			// the expansion icon is hidden.
			if (illustPremium.GetComponent<UISprite>().GetAtlasSprite() == null)
			{
				illustPremium.SetActive(false);
				illustStandard.SetActive(true);
				illustStandard.GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
				illustStandard.GetComponent<UISprite>().spriteName = String.Format("Menu_Job_{0:D3}_0", selectStatusDetail.getGid());
				illustButton.SetActive(false);
			}
			else
			{
				illustPremium.SetActive(true);
				illustStandard.SetActive(false);
				illustButton.SetActive(true);
			}

			// Cleared last so the swap does not run again on the next frame.
			loadCharaIllust = false;
		}

		// Waits for the tutorial message to finish before showing the cursor. The flag is cleared
		// even when no cursor object was set.
		if (tutorialCursorCheckFlag == true)
		{
			if (TutorialCommon.IsMsgEnd() == true)
			{
				tutorialCursorCheckFlag = false;
				if (tutorialCursorObject != null)
				{
					tutorialCursorObject.SetActive(true);
					// Dropped after activation, so raising the flag again needs a new object
					// assignment.
					tutorialCursorObject = null;
				}
			}
		}

		// Same wait for the shared tutorial cursor, which TutorialCommon switches on instead of a
		// stored object.
		if (tutorialCommonCursorCheckFlag == true)
		{
			if (TutorialCommon.IsMsgEnd() == true)
			{
				tutorialCommonCursorCheckFlag = false;
				TutorialCommon.SetCursorActive(true);
			}
		}

		// The effect is located by child name every frame. Until the named child exists, flag
		// stays false and the wait carries over to the next frame.
		if (isWaitingFusionEffect == true)
		{
			bool flag = false;
			if (IsExFusion == true)
			{
				if (MainMenuScript.mainMenuScript.windowManager.ExFusionEffect.transform.Find("enshutu_EXfusion") != null)
				{
					flag = true;
				}
			}
			else
			{
				if (MainMenuScript.mainMenuScript.windowManager.FusionEffect.transform.Find("enshutu_fusion") != null)
				{
					flag = true;
				}
			}

			if (flag == true)
			{
				//エフェクトの終了を待って次画面に進む
				GameObject fxAnime;
				if (IsExFusion == true)
				{
					fxAnime = MainMenuScript.mainMenuScript.windowManager.ExFusionEffect.transform.Find("enshutu_EXfusion").gameObject;
				}
				else
				{
					fxAnime = MainMenuScript.mainMenuScript.windowManager.FusionEffect.transform.Find("enshutu_fusion").gameObject;
				}

				// _isPlaying stays true only when no child Script_SpriteStudio_Root reports
				// StatusIsPlaying. The first running child sets it false and ends the scan; with
				// no such children it stays true at once.
				bool _isPlaying = true ;
				//全ての子供のSpriteStudioコンポーネントをチェック
				Script_SpriteStudio_Root[] animes = fxAnime.GetComponentsInChildren<Script_SpriteStudio_Root>();
				foreach(Script_SpriteStudio_Root fx in animes )
				{
					//並列で再生されているのにBreadcポイントによる保留中を拾ってしまうため、ステータスで判定する.
					if(fx.StatusIsPlaying) //再生中ならここから進まない.
					{
						_isPlaying = false;
						break;
					}
				}

				if( _isPlaying )
				{
					
					// Cleared before the scene load, so the load is requested only once. Then the
					// input mask is closed and Menu_Fusion is opened through DeployMenuScript.
					isWaitingFusionEffect = false;
					
					MainMenuScript.closeMenuInputMaskAlpha();
					DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Menu_Fusion");
				}
			}
		}
		// Alchemy follows the fusion pattern: IsSpecialAlchemy chooses the effect, and the
		// destination is the same Menu_Fusion scene.
		if (isWaitingAlchemyEffect == true)
		{
			bool flag = false;
			if (IsSpecialAlchemy == true)
			{
				if (MainMenuScript.mainMenuScript.windowManager.SpAlchemyEffect.transform.Find("enshutu_SPrenkin") != null)
				{
					flag = true;
				}
			}
			else
			{
				if (MainMenuScript.mainMenuScript.windowManager.AlchemyEffect.transform.Find("enshutu_renkin") != null)
				{
					flag = true;
				}
			}

			if (flag == true)
			{
				//エフェクトの終了を待って次画面に進む
				GameObject fxAnime;
				
				if (IsSpecialAlchemy == true)
				{
					fxAnime = MainMenuScript.mainMenuScript.windowManager.SpAlchemyEffect.transform.Find("enshutu_SPrenkin").gameObject;
				}
				else
				{
					fxAnime = MainMenuScript.mainMenuScript.windowManager.AlchemyEffect.transform.Find("enshutu_renkin").gameObject;
				}

				bool _isPlaying = true ;
				//全ての子供のSpriteStudioコンポーネントをチェック
				Script_SpriteStudio_Root[] animes = fxAnime.GetComponentsInChildren<Script_SpriteStudio_Root>();
				foreach(Script_SpriteStudio_Root fx in animes )
				{
					//並列で再生されているのにBreadcポイントによる保留中を拾ってしまうため、ステータスで判定する.
					if(fx.StatusIsPlaying) //再生中ならここから進まない.
					{
						_isPlaying = false;
						break;
					}
				}

				if( _isPlaying )
				{
					isWaitingAlchemyEffect = false;

					MainMenuScript.closeMenuInputMaskAlpha();
					DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Menu_Fusion");
				}
			}
		}
		// Skill fusion has a single effect, found by its own child name Ensyutu_Skillfusion, and
		// it ends in the same Menu_Fusion load.
		if (isWaitingSkillFusionEffect == true)
		{
			bool flag = false;

			if (MainMenuScript.mainMenuScript.windowManager.SkillFusionEffect.transform.Find("Ensyutu_Skillfusion") != null)
			{
				flag = true;
			}


			if (flag == true)
			{
				//エフェクトの終了を待って次画面に進む
				GameObject fxAnime;

				fxAnime = MainMenuScript.mainMenuScript.windowManager.SkillFusionEffect.transform.Find("Ensyutu_Skillfusion").gameObject;

				bool _isPlaying = true ;
				//全ての子供のSpriteStudioコンポーネントをチェック
				Script_SpriteStudio_Root[] animes = fxAnime.GetComponentsInChildren<Script_SpriteStudio_Root>();
				foreach(Script_SpriteStudio_Root fx in animes )
				{
					//並列で再生されているのにBreadcポイントによる保留中を拾ってしまうため、ステータスで判定する.
					if(fx.StatusIsPlaying) //再生中ならここから進まない.
					{
						_isPlaying = false;
						break;
					}
				}
				
				if( _isPlaying )
				{
					isWaitingSkillFusionEffect = false;
					
					MainMenuScript.closeMenuInputMaskAlpha();
					DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Menu_Fusion");
				}
			}
		}
		// Same pattern, for OverFusionEffect's Ensyutu_Overfusion child.
		if (isWaitingOverFusionEffect == true)
		{
			bool flag = false;

			if (MainMenuScript.mainMenuScript.windowManager.OverFusionEffect.transform.Find("Ensyutu_Overfusion") != null)
			{
				flag = true;
			}


			if (flag == true)
			{
				//エフェクトの終了を待って次画面に進む
				GameObject fxAnime;

				fxAnime = MainMenuScript.mainMenuScript.windowManager.OverFusionEffect.transform.Find("Ensyutu_Overfusion").gameObject;

				bool _isPlaying = true ;
				//全ての子供のSpriteStudioコンポーネントをチェック
				Script_SpriteStudio_Root[] animes = fxAnime.GetComponentsInChildren<Script_SpriteStudio_Root>();
				foreach(Script_SpriteStudio_Root fx in animes )
				{
					//並列で再生されているのにBreadcポイントによる保留中を拾ってしまうため、ステータスで判定する.
					if(fx.StatusIsPlaying) //再生中ならここから進まない.
					{
						_isPlaying = false;
						break;
					}
				}
				
				if( _isPlaying )
				{
					isWaitingOverFusionEffect = false;
					
					MainMenuScript.closeMenuInputMaskAlpha();
					DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Menu_Fusion");
				}
			}
		}		
		// Same pattern, for PremiumSkillFusionEffect's Ensyutu_PremiumSkillfusion child.
		if (isWaitingPremiumSkillFusionEffect == true)
		{
			bool flag = false;

			if (MainMenuScript.mainMenuScript.windowManager.PremiumSkillFusionEffect.transform.Find("Ensyutu_PremiumSkillfusion") != null)
			{
				flag = true;
			}


			if (flag == true)
			{
				//エフェクトの終了を待って次画面に進む
				GameObject fxAnime;

				fxAnime = MainMenuScript.mainMenuScript.windowManager.PremiumSkillFusionEffect.transform.Find("Ensyutu_PremiumSkillfusion").gameObject;

				bool _isPlaying = true ;
				//全ての子供のSpriteStudioコンポーネントをチェック
				Script_SpriteStudio_Root[] animes = fxAnime.GetComponentsInChildren<Script_SpriteStudio_Root>();
				foreach(Script_SpriteStudio_Root fx in animes )
				{
					//並列で再生されているのにBreadcポイントによる保留中を拾ってしまうため、ステータスで判定する.
					if(fx.StatusIsPlaying) //再生中ならここから進まない.
					{
						_isPlaying = false;
						break;
					}
				}
				
				if( _isPlaying )
				{
					isWaitingPremiumSkillFusionEffect = false;
					
					MainMenuScript.closeMenuInputMaskAlpha();
					DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Menu_Fusion");
				}
			}
		}	
		// Plus fusion reuses the child name enshutu_fusion, but searches for it under
		// PlusFusionEffect, so it waits on a different object from normal fusion.
		if (isWaitingPlusFusionEffect == true)
		{
			bool flag = false;
			
			if (MainMenuScript.mainMenuScript.windowManager.PlusFusionEffect.transform.Find("enshutu_fusion") != null)
			{
				flag = true;
			}

			if (flag == true)
			{
				//エフェクトの終了を待って次画面に進む
				GameObject fxAnime;
				
				fxAnime = MainMenuScript.mainMenuScript.windowManager.PlusFusionEffect.transform.Find("enshutu_fusion").gameObject;

				bool _isPlaying = true ;
				//全ての子供のSpriteStudioコンポーネントをチェック
				Script_SpriteStudio_Root[] animes = fxAnime.GetComponentsInChildren<Script_SpriteStudio_Root>();
				foreach(Script_SpriteStudio_Root fx in animes )
				{
					//並列で再生されているのにBreadcポイントによる保留中を拾ってしまうため、ステータスで判定する.
					if(fx.StatusIsPlaying) //再生中ならここから進まない.
					{
						_isPlaying = false;
						break;
					}
				}

				if( _isPlaying )
				{
					
					isWaitingPlusFusionEffect = false;
					
					MainMenuScript.closeMenuInputMaskAlpha();
					DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Menu_Fusion");
				}
			}
		}
		// The over-limit plus fusion wait also searches for enshutu_fusion, this time under
		// PlusFusionOverLimitEffect.
		if (isWaitingPlusFusionOverLimitEffect == true)
		{
			bool flag = false;
			
			if (MainMenuScript.mainMenuScript.windowManager.PlusFusionOverLimitEffect.transform.Find("enshutu_fusion") != null)
			{
				flag = true;
			}
			
			if (flag == true)
			{
				//エフェクトの終了を待って次画面に進む
				GameObject fxAnime;
				
				fxAnime = MainMenuScript.mainMenuScript.windowManager.PlusFusionOverLimitEffect.transform.Find("enshutu_fusion").gameObject;
				
				bool _isPlaying = true ;
				//全ての子供のSpriteStudioコンポーネントをチェック
				Script_SpriteStudio_Root[] animes = fxAnime.GetComponentsInChildren<Script_SpriteStudio_Root>();
				foreach(Script_SpriteStudio_Root fx in animes )
				{
					//並列で再生されているのにBreadcポイントによる保留中を拾ってしまうため、ステータスで判定する.
					if(fx.StatusIsPlaying) //再生中ならここから進まない.
					{
						_isPlaying = false;
						break;
					}
				}
				
				if( _isPlaying )
				{
					
					isWaitingPlusFusionOverLimitEffect = false;
					
					MainMenuScript.closeMenuInputMaskAlpha();
					DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Menu_Fusion");
				}
			}
		}

	}

}
