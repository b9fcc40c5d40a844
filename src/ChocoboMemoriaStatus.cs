/*
 * Fills a chocobo memoria's detail panel from a MenuCommon.MemoriaSet and lets the player switch
 * between the status, job skill, leader skill and premium skill tabs and page through them.
 * Initialize stores the data, fills the header icons, calls updateEquip to total the five slots
 * into the status rows, builds the skill views, selects the status tab and starts waitIllustLoad,
 * which reveals the window once the illustration loads. The tab and arrow handlers share
 * statusTabType, premiumSkillPage, premiumSkillPageList, jobSkillInfo and jobSkillPageNum to
 * choose the visible page and arrows, so Initialize must run before any of them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ChocoboMemoriaStatus : MonoBehaviour
{
	public int SelectSlotIndex { get { return selectSlotIndex; } }

	/// <summary>
	/// Widget references for the panel; Initialize and the tab handlers dereference them without
	/// null checks, so every one they use must be assigned before Initialize runs.
	/// </summary>
	public ChocoboUI			chocoboUI							= null;
	public GameObject			window								= null;
	public GameObject			windowStatus						= null;
	public GameObject			windowLeaderSkill					= null;
	public GameObject			windowJobSkill						= null;
	public GameObject			windowPremiumSkill					= null;
	public UISprite				gradeIcon							= null;
	public UILabel				dispIdLabel							= null;
	public UILabel				nameLabel							= null;
	public UISprite				dotIcon								= null;
	public UISprite				whiteMagicIcon						= null;
	public UISprite				blackMagicIcon						= null;
	public UISprite				summonMagicIcon						= null;
	public UISprite				weaponCategoryIcon					= null;
	public UISprite				jobSkillIcon						= null;
	public UISprite 			premiumIllust						= null;
	public UISprite				dotIllust							= null;
	public UILabel				restSlotLabel						= null;
	public UILabel				restExpLabel						= null;
	public SimpleGauge			expGauge							= null;
	public GameObject			TabStatus							= null;
	public GameObject			TabStatus_On						= null;
	public GameObject			TabJobSkill							= null;
	public UISprite				TabJobSkill_On						= null;
	public UISprite				TabJobSkill_Off						= null;
	public GameObject			TabLeaderSkill						= null;
	public GameObject			TabLeaderSkill_On					= null;
	public GameObject			TabPremiumSkill						= null;
	public UISprite				TabPremiumSkill_On					= null;
	public UISprite				TabPremiumSkill_Off					= null;
	public GameObject			statusPage1							= null;
	public GameObject			statusPage2							= null;
	/// <summary>
	/// Status rows filled by updateEquip; HP, Str, Int, Agi and Luk also receive fusion and plus
	/// totals, while level, defense, magic defense, avoid and critical get zeros for those extra
	/// values.
	/// </summary>
	public StatusSet			statusLv							= null;
	public StatusSet			statusHP							= null;
	public StatusSet			statusStr							= null;
	public StatusSet			statusInt							= null;
	public StatusSet			statusAgi							= null;
	public StatusSet			statusLuk							= null;
	public StatusSet			statusDef							= null;
	public StatusSet			statusMdef							= null;
	public StatusSet			statusAvoid							= null;
	public StatusSet			statusCri							= null;
	public GameObject			jobSkillTheme						= null;
	public UILabel				jobSkillName						= null;
	public UILabel				jobSkillLv							= null;
	public GameObject			jobSkillNothing						= null;
	public GameObject			jobSkillNameFrame					= null;
	public UILabel				jobSkillText						= null;
	public UILabel				jobSkillWarning						= null;
	public UILabel				jobSkillPossible					= null;
	public UILabel				jobSkillGilgamesh					= null;
	public GameObject			jobSkillChangeIcon					= null;
	public GameObject			jobSkillCharacterSet				= null;
	/// <summary>
	/// Hidden template cloned once per distinct character Gid in the learnable-characters job skill
	/// case; the clones are parented under jobSkillCharacterGrid.
	/// </summary>
	public UISprite				jobSkillCharacterTemplate			= null;
	public GameObject			jobSkillCharacterGrid				= null;
	public UILabel				leaderSkillName						= null;
	public UILabel				leaderSkillText						= null;
	public GameObject			premiumSkillNothing					= null;
	/// <summary>
	/// Template cloned for most premium skill pages; mashPage, serahPage1/2 and leoPage2 to
	/// leoPage5 are alternative templates for specific memoria, and each clone of them must also
	/// carry a PremiumSkillSet component because it is initialized the same way.
	/// </summary>
	public PremiumSkillSet		premiumSkillPageTemplate			= null;
	public MementoPairSet		serahPage1							= null;
	public MementoPairSet		serahPage2							= null;
	public GameObject			mashPage							= null;
	public GameObject			premiumSkillPageParent				= null;
	public GameObject			cursorL								= null;
	public GameObject			cursorR								= null;
	public MementoPairSet		leoPage2							= null;
	public MementoPairSet		leoPage3							= null;
	public MementoPairSet		leoPage4							= null;
	public MementoPairSet		leoPage5							= null;
	public GameObject			speedObj							= null;
	public GameObject			mementoObj							= null;
	public UILabel				pageDisp							= null;

	/// <summary>
	/// Set by Initialize and read by every other method, so it is null until Initialize has run.
	/// </summary>
	private MenuCommon.MemoriaSet dispData = null;
	/// <summary>
	/// Weapon skill value passed to Initialize; used only to scale equipment stats for a Gilgamesh
	/// memoria in updateEquip.
	/// </summary>
	private int weaponSkill = 0;
	/// <summary>
	/// Currently shown tab; each pushTab method returns early when it already matches, which is why
	/// Initialize resets it to None before selecting the status tab.
	/// </summary>
	private Menu_PartyScript.StatusTabType statusTabType;
	/// <summary>
	/// Index of the visible entry in premiumSkillPageList, kept between 0 and Count - 1 by the
	/// arrow handlers.
	/// </summary>
	private int premiumSkillPage = 0;

	/// <summary>
	/// One SlotSet per equipment slot 0 to 4; updateEquip indexes all five, so every entry must be
	/// assigned.
	/// </summary>
	public SlotSet[] slotSetting = new SlotSet[5];

	/// <summary>
	/// Total and used ability slots behind the slot label; updateEquip recomputes both from scratch
	/// on each call.
	/// </summary>
	private int restSlotNum = 0;
	private int useSlotNum = 0;
	private int selectSlotIndex = 0;

	/// <summary>
	/// Premium skill pages built by Initialize in display order; only the one at premiumSkillPage
	/// is active.
	/// </summary>
	private List<GameObject> premiumSkillPageList = new List<GameObject>();

	/// <summary>
	/// Text pages of a learned job skill, or null when the memoria shows a Gilgamesh, planned or
	/// learnable-characters entry, or no job skill at all.
	/// </summary>
	private List<string> jobSkillInfo = null;
	/// <summary>
	/// Index into jobSkillInfo of the page shown on the job skill tab.
	/// </summary>
	private int jobSkillPageNum = 0;


	#region INITIALIZE

	/// <summary>
	/// データ設定
	/// </summary>
	public void Initialize(MenuCommon.MemoriaSet data, int weapon_skill = 0)
	{
		// Can be called again for another memoria: previously generated grid icons and premium
		// pages are destroyed and rebuilt, and the window stays hidden until the new illustration
		// has loaded.
		dispData = data;
		weaponSkill = weapon_skill;
		m_unit_character char_data = dispData.Memoria.getUnitData();
		// Magic grade icons read this chocobo unit data at index 0, while the number, name, dot
		// icon and weapon icon read char_data.
		m_unit_character chocobo_char_data = dispData.Memoria.getChocoboUnitData(0);	// 初期チョコボ設定

		//-----------------------
		// ステータス欄
		//-----------------------
		string gradeIconName = MenuCommon.getGradeIconName(dispData.Memoria);
		// Grade icon is hidden when getGradeIconName returns null or an empty string.
		if (!string.IsNullOrEmpty(gradeIconName)) {
			gradeIcon.gameObject.SetActive(true);
			gradeIcon.spriteName = gradeIconName;
		} else {
			gradeIcon.gameObject.SetActive(false);
		}
		// Zero-padded to three digits, e.g. DispId 7 gives "No.007".
		dispIdLabel.text = string.Format("No.{0:000}", char_data.DispId);
		nameLabel.text = dispData.Memoria.getName();
		dotIcon.atlas = AssetLoader.GetCharaAtlas();
		dotIcon.spriteName = string.Format("Menu_Job_{0:D3}_0", char_data.Gid);
		// A grade of 0 hides the icon; grade n shows sprite index n - 1, so GradeRecovery 3 shows
		// "Menu_CharaMagicLevel_2". Attack and summon follow the same rule.
		if (chocobo_char_data.GradeRecovery > 0) {
			whiteMagicIcon.gameObject.SetActive(true);
			whiteMagicIcon.spriteName = string.Format("Menu_CharaMagicLevel_{0}", chocobo_char_data.GradeRecovery - 1);
		} else {
			whiteMagicIcon.gameObject.SetActive(false);
		}
		if (chocobo_char_data.GradeAttack > 0) {
			blackMagicIcon.gameObject.SetActive(true);
			blackMagicIcon.spriteName = string.Format("Menu_CharaMagicLevel_{0}", chocobo_char_data.GradeAttack - 1);
		} else {
			blackMagicIcon.gameObject.SetActive(false);
		}
		if (chocobo_char_data.GradeSummon > 0) {
			summonMagicIcon.gameObject.SetActive(true);
			summonMagicIcon.spriteName = string.Format("Menu_CharaMagicLevel_{0}", chocobo_char_data.GradeSummon - 1);
		} else {
			summonMagicIcon.gameObject.SetActive(false);
		}
		// Weapon icon uses the first StrWeapon entry, or category 0 when the list is empty;
		// "{0:00}" pads to two digits, e.g. 5 gives "Menu_ArmsIcon_05".
		int iconCategoryId = 0;
		if (char_data.StrWeapon.Count > 0) {
			iconCategoryId = char_data.StrWeapon[0];
		}
		weaponCategoryIcon.spriteName = string.Format("Menu_ArmsIcon_{0:00}", iconCategoryId);
		// Icon sprite depends on the memoria's SkillID, Cid and Rare; the icon is hidden when
		// SkillID has no master entry.
		if (MasterData.UnitJobSkillData.ContainsKey(dispData.Memoria.SkillID)) {
			jobSkillIcon.gameObject.SetActive(true);
			m_unit_job_skill jobSkillData = MasterData.UnitJobSkillData[dispData.Memoria.SkillID];
			jobSkillIcon.spriteName = jobSkillData.getSkillIcon(dispData.Memoria.Cid, dispData.Memoria.Rare);
		} else {
			jobSkillIcon.gameObject.SetActive(false);
		}

		// Status rows and slot labels read dispData, so updateEquip can only run after dispData is
		// assigned above.
		updateEquip();

		// jobSkillInfoUpdate below may fill the counter, and the pushTab_Status call at the end
		// clears it again.
		pageDisp.text = string.Empty;

		//-----------------------
		// ジョブスキル欄
		//-----------------------
		bool jobSkillHasItem = false;
		// Fetched before the branches but only used by the learned-skill branch, where
		// isSkillChange toggles the change icon.
		bool isSkillChange;
		m_unit_job_skill skillData = dispData.Memoria.getUnitJobSkill(dispData.Item, out isSkillChange);
		// Reset so the previous memoria's pages cannot remain when this one has no learned skill.
		jobSkillInfo = null;
		jobSkillPageNum = 0;
		// Branches are tried in priority order: learned skill (the memoria's or the unit's SkillID
		// in master data), then Define.CID_GILGAMESH, then a planned skill, then characters from
		// RemSkillID; otherwise the tab is hidden. Only the middle three set jobSkillHasItem.
		if (MasterData.UnitJobSkillData.ContainsKey(dispData.Memoria.SkillID)
			|| MasterData.UnitJobSkillData.ContainsKey(char_data.SkillID)) {
			// 習得済みスキル
			TabJobSkill.SetActive(true);
			jobSkillName.text = skillData.Name;
			jobSkillName.color = Color.white;
			jobSkillLv.text = string.Format("Lv.{0}", skillData.SkillLv);
			jobSkillLv.color = Color.white;
			jobSkillNameFrame.SetActive(true);
			// Multi-page text; jobSkillInfoUpdate then shows page 0 and sets the arrows and
			// counter.
			jobSkillInfo = skillData.getAllSkillText();
			jobSkillText.gameObject.SetActive(true);
			jobSkillInfoUpdate();
			jobSkillWarning.gameObject.SetActive(false);
			jobSkillPossible.gameObject.SetActive(false);
			jobSkillGilgamesh.gameObject.SetActive(false);
			jobSkillChangeIcon.SetActive(isSkillChange);
			jobSkillCharacterSet.SetActive(false);
		} else if (dispData.Memoria.Cid == Define.CID_GILGAMESH) {
			// ギルガメッシュ
			jobSkillHasItem = true;
			TabJobSkill.SetActive(true);
			jobSkillName.text = string.Empty;
			jobSkillLv.text = string.Empty;
			jobSkillNameFrame.SetActive(false);
			jobSkillText.text = string.Empty;
			jobSkillWarning.gameObject.SetActive(false);
			jobSkillPossible.gameObject.SetActive(false);
			jobSkillGilgamesh.gameObject.SetActive(true);
			jobSkillChangeIcon.SetActive(false);
			jobSkillCharacterSet.SetActive(false);
		} else if (MasterData.UnitJobSkillData.ContainsKey(char_data.PlanSkillID)) {
			// 習得予定のスキル
			jobSkillHasItem = true;
			TabJobSkill.SetActive(true);
			m_unit_job_skill jobSkillPlanData = MasterData.UnitJobSkillData[char_data.PlanSkillID];
			// The learning condition name is placed before the fixed suffix and drawn in red, with
			// the planned skill name greyed out.
			string skillLvName = m_unit_character.getLearningJobSkillName(char_data.Id);
			jobSkillName.text = jobSkillPlanData.Name;
			jobSkillName.color = Color.gray;
			jobSkillLv.text = string.Format(" {0}で習得", skillLvName);
			jobSkillLv.color = Color.red;
			jobSkillNameFrame.SetActive(true);
			jobSkillText.text = jobSkillPlanData.Info;
			jobSkillText.gameObject.SetActive(true);
			jobSkillWarning.gameObject.SetActive(false);
			jobSkillPossible.gameObject.SetActive(false);
			jobSkillGilgamesh.gameObject.SetActive(false);
			jobSkillChangeIcon.SetActive(false);
			jobSkillCharacterSet.SetActive(false);
		} else if (char_data.RemSkillID.Count > 0) {
			// 習得可能キャラ表示
			jobSkillHasItem = true;
			TabJobSkill.SetActive(true);
			jobSkillName.text = string.Empty;
			jobSkillLv.text = string.Empty;
			jobSkillNameFrame.SetActive(false);
			jobSkillText.text = string.Empty;
			jobSkillWarning.gameObject.SetActive(false);
			jobSkillPossible.gameObject.SetActive(true);
			jobSkillGilgamesh.gameObject.SetActive(false);
			jobSkillChangeIcon.SetActive(false);
			jobSkillCharacterSet.SetActive(true);
			// Collects the Gids of characters using each RemSkillID skill found in master data,
			// then drops duplicates while keeping first-seen order.
			List<int> gidList = new List<int>();
			foreach(var remSkillId in char_data.RemSkillID) {
				if (MasterData.UnitJobSkillData.ContainsKey(remSkillId)) {
					gidList.AddRange(m_unit_character.getSkillUserGid(remSkillId));
				}
			}
			List<int> overlapGidList = new List<int>();
			foreach (var gid in gidList) {
				if (!overlapGidList.Contains(gid)) {
					overlapGidList.Add(gid);
				}
			}
			// Removes icons from an earlier Initialize; Unity's Destroy takes effect at frame end,
			// so childCount and GetChild indexes stay valid while looping forward.
			int childCount = jobSkillCharacterGrid.transform.childCount;
			for (int childNum = 0; childNum < childCount; childNum++) {
				Destroy(jobSkillCharacterGrid.transform.GetChild(childNum).gameObject);
			}
			// Icons sit in columns of two, 130 apart, with the even-indexed icon of each pair
			// shifted 40 right. For 4 Gids startPosX is (4/2 - 1) * -65 - 20 = -85, giving x =
			// -45, -85, 85, 45.
			int startPosX = (overlapGidList.Count / 2 - 1) * -65 - 20;
			int count = 0;
			foreach(var gid in overlapGidList) {
				GameObject pTemp = Instantiate(jobSkillCharacterTemplate.gameObject) as GameObject;
				pTemp.GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
				pTemp.GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", gid);
				// Assigning transform.parent keeps the clone's world transform, so local position
				// and scale are set explicitly afterwards.
				pTemp.transform.parent = jobSkillCharacterGrid.transform;
				int posX = startPosX + count / 2 * 130;
				if (count % 2 == 0) {
					posX += 40;
				}
				pTemp.transform.localPosition = new Vector3(posX, 0, 0);
				pTemp.transform.localScale = jobSkillCharacterTemplate.transform.localScale;
				pTemp.SetActive(true);
				count++;
			}
		} else {
			TabJobSkill.SetActive(false);
		}

		// jobSkillNothing and jobSkillTheme are opposites: the Gilgamesh, planned and learnable
		// branches show jobSkillNothing with the "_0_x" tab sprites; the learned branch and the
		// hidden-tab case show jobSkillTheme with "_1_x".
		jobSkillNothing.SetActive(jobSkillHasItem);
		jobSkillTheme.SetActive(!jobSkillHasItem);
		if (jobSkillHasItem) {
			TabJobSkill_On.spriteName = "Menu_JobTab_0_0";
			TabJobSkill_Off.spriteName = "Menu_JobTab_0_1";
		} else {
			TabJobSkill_On.spriteName = "Menu_JobTab_1_0";
			TabJobSkill_Off.spriteName = "Menu_JobTab_1_1";
		}


		//-----------------------
		// リーダースキル欄
		//-----------------------
		m_unit_leader_skill leaderSkillData = dispData.Memoria.getUnitLeaderSkill();
		// Leader skill tab is hidden when the memoria has no leader skill.
		if (leaderSkillData != null) {
			TabLeaderSkill.SetActive(true);
			leaderSkillName.text = leaderSkillData.Name;
			leaderSkillText.text = leaderSkillData.getInfoText(false);
		} else {
			TabLeaderSkill.SetActive(false);
		}


		//-----------------------
		// プレミアムスキル欄
		//-----------------------
		premiumSkillPageList.Clear();
		// The list was cleared above, so the pages being destroyed here are no longer toggled by
		// updatePremiumSkillPage.
		int childCnt = premiumSkillPageParent.transform.childCount;
		for (int index = childCnt - 1; index >= 0; index--) {
			Destroy(premiumSkillPageParent.transform.GetChild(index).gameObject);
		}
		// Re-enabled first because a Unit.CharacterKind.KEY memoria hides them below and the panel
		// may be reused for another memoria.
		speedObj.SetActive(true);
		mementoObj.SetActive(true);

		m_unit_premium_skill premiumSkillLearningData = dispData.Memoria.getPremiumSkillLearnSet();
		// Without a learning set the premium tab is hidden; otherwise the pages built depend on
		// Kind and Cid, checked in the order below.
		if (premiumSkillLearningData != null) {
			TabPremiumSkill.SetActive(true);
			m_unit_premium_skill premiumSkillData = dispData.Memoria.getPremiumSkillData();
			// A null getPremiumSkillData result shows premiumSkillNothing and the "_0_x" tab
			// sprites; a non-null result hides it and uses "_1_x".
			if (premiumSkillData != null) {
				premiumSkillNothing.SetActive(false);
				TabPremiumSkill_On.spriteName = "Menu_PreSkillTab_1_0";
				TabPremiumSkill_Off.spriteName = "Menu_PreSkillTab_1_1";

			} else {
				premiumSkillNothing.SetActive(true);
				TabPremiumSkill_On.spriteName = "Menu_PreSkillTab_0_0";
				TabPremiumSkill_Off.spriteName = "Menu_PreSkillTab_0_1";
			}

			// Checked before any Cid case, so a KEY or PICKUP memoria gets one page per text from
			// getCosmosPremiumText, all sharing the learning set's memento, name and charge speed;
			// only KEY passes isCosmos true and hides speedObj and mementoObj.
			if (char_data.Kind == Unit.CharacterKind.KEY || char_data.Kind == Unit.CharacterKind.PICKUP) {
				// 期間限定・コスモスメモリアプレミアムスキル
				bool isCosmos = char_data.Kind == Unit.CharacterKind.KEY;
				List<string> cosmosTextList = MenuCommon.getCosmosPremiumText(char_data.Cid);
				for (int textIndex = 0; textIndex < cosmosTextList.Count; textIndex++) {
					GameObject kisegaeTemplate = Instantiate(premiumSkillPageTemplate.gameObject) as GameObject;
					kisegaeTemplate.transform.parent = premiumSkillPageParent.transform;
					kisegaeTemplate.transform.localScale = Vector3.one;
					kisegaeTemplate.transform.localPosition = Vector3.zero;
					kisegaeTemplate.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), cosmosTextList[textIndex], isCosmos);
					premiumSkillPageList.Add(kisegaeTemplate);
				}
				if (isCosmos) {
					speedObj.SetActive(false);
					mementoObj.SetActive(false);
				}
			} else if (dispData.Memoria.Cid == Define.CID_MASH) {
				// マシュ
				GameObject premiumSkillK = Instantiate(premiumSkillPageTemplate.gameObject) as GameObject;
				premiumSkillK.transform.parent = premiumSkillPageParent.transform;
				premiumSkillK.transform.localScale = Vector3.one;
				premiumSkillK.transform.localPosition = Vector3.zero;
				premiumSkillK.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), premiumSkillLearningData.Text, false);
				premiumSkillPageList.Add(premiumSkillK);

				GameObject premiumSkillM = Instantiate(mashPage) as GameObject;
				premiumSkillM.transform.parent = premiumSkillPageParent.transform;
				premiumSkillM.transform.localScale = Vector3.one;
				premiumSkillM.transform.localPosition = Vector3.zero;
				premiumSkillM.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), premiumSkillLearningData.Text, false);
				premiumSkillPageList.Add(premiumSkillM);
			} else if (dispData.Memoria.Cid == Define.CID_SERAH) {
				// セラ
				GameObject premiumSkillP1 = Instantiate(serahPage1.gameObject) as GameObject;
				premiumSkillP1.transform.parent = premiumSkillPageParent.transform;
				premiumSkillP1.transform.localScale = Vector3.one;
				premiumSkillP1.transform.localPosition = Vector3.zero;
				premiumSkillP1.GetComponent<MementoPairSet>().text1.text = dispData.Memoria.getPremiumSkillData(0).Text;
				premiumSkillP1.GetComponent<MementoPairSet>().text2.text = dispData.Memoria.getPremiumSkillData(1).Text;
				premiumSkillP1.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), premiumSkillLearningData.Text, false);
				premiumSkillPageList.Add(premiumSkillP1);

				GameObject premiumSkillP2 = Instantiate(serahPage2.gameObject) as GameObject;
				premiumSkillP2.transform.parent = premiumSkillPageParent.transform;
				premiumSkillP2.transform.localScale = Vector3.one;
				premiumSkillP2.transform.localPosition = Vector3.zero;
				premiumSkillP2.GetComponent<MementoPairSet>().text1.text = dispData.Memoria.getPremiumSkillData(2).Text;
				premiumSkillP2.GetComponent<MementoPairSet>().text2.text = dispData.Memoria.getPremiumSkillData(3).Text;
				premiumSkillP2.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), premiumSkillLearningData.Text, false);
				premiumSkillPageList.Add(premiumSkillP2);
			} else if (dispData.Memoria.Cid == Define.CID_QUINA) {
				// クイナ
				GameObject premiumSkillP1 = Instantiate(premiumSkillPageTemplate.gameObject) as GameObject;
				premiumSkillP1.transform.parent = premiumSkillPageParent.transform;
				premiumSkillP1.transform.localScale = Vector3.one;
				premiumSkillP1.transform.localPosition = Vector3.zero;
				premiumSkillP1.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(),
					premiumSkillLearningData.Name,
					premiumSkillLearningData.getChargeSpeedText(),
					string.Format("{0}\n捕まえたカエルの数: {1}", premiumSkillLearningData.Text, dispData.Memoria.getFrogNum() + QuestResData.frogTotal),
					false
				);
				premiumSkillPageList.Add(premiumSkillP1);

				GameObject premiumSkillP2 = Instantiate(premiumSkillPageTemplate.gameObject) as GameObject;
				premiumSkillP2.transform.parent = premiumSkillPageParent.transform;
				premiumSkillP2.transform.localScale = Vector3.one;
				premiumSkillP2.transform.localPosition = Vector3.zero;
				premiumSkillP2.GetComponent<PremiumSkillSet>().Initialize(
					premiumSkillLearningData.getMemento(),
					premiumSkillLearningData.Name,
					premiumSkillLearningData.getChargeSpeedText(),
					dispData.Memoria.getPremiumSkillDataWithSkillID(1).Text,
					false
				);
				premiumSkillPageList.Add(premiumSkillP2);
			} else if (Extensions.Contains(Define.PS_MULTIPAGE_LIST, dispData.Memoria.Cid)) {
				// 2ページあるプレスキル
				GameObject page1 = Instantiate(premiumSkillPageTemplate.gameObject) as GameObject;
				page1.transform.parent = premiumSkillPageParent.transform;
				page1.transform.localScale = Vector3.one;
				page1.transform.localPosition = Vector3.zero;
				page1.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), premiumSkillLearningData.Text, false);
				premiumSkillPageList.Add(page1);
				m_unit_premium_skill nextSkillData = dispData.Memoria.getPremiumSkillDataWithSkillID(1);
				if (nextSkillData != null) {
					GameObject page2 = Instantiate(premiumSkillPageTemplate.gameObject) as GameObject;
					page2.transform.parent = premiumSkillPageParent.transform;
					page2.transform.localScale = Vector3.one;
					page2.transform.localPosition = Vector3.zero;
					page2.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), nextSkillData.Text, false);
					premiumSkillPageList.Add(page2);
				}
			} else if (dispData.Memoria.Cid == Define.CID_KINGLEO) {
				// レオ15歳
				GameObject premiumSkillREO1 = Instantiate(premiumSkillPageTemplate.gameObject) as GameObject;
				premiumSkillREO1.transform.parent = premiumSkillPageParent.transform;
				premiumSkillREO1.transform.localScale = Vector3.one;
				premiumSkillREO1.transform.localPosition = Vector3.zero;
				premiumSkillREO1.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), premiumSkillLearningData.Text, false);
				premiumSkillPageList.Add(premiumSkillREO1);
				GameObject premiumSkillREO2 = Instantiate(leoPage2.gameObject) as GameObject;
				premiumSkillREO2.transform.parent = premiumSkillPageParent.transform;
				premiumSkillREO2.transform.localScale = Vector3.one;
				premiumSkillREO2.transform.localPosition = Vector3.zero;
				premiumSkillREO2.GetComponent<MementoPairSet>().text1.text = dispData.Memoria.getPremiumSkillDataWithSkillID(1).Text;
				premiumSkillREO2.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), premiumSkillLearningData.Text, false);
				premiumSkillPageList.Add(premiumSkillREO2);
				GameObject premiumSkillREO3 = Instantiate(leoPage3.gameObject) as GameObject;
				premiumSkillREO3.transform.parent = premiumSkillPageParent.transform;
				premiumSkillREO3.transform.localScale = Vector3.one;
				premiumSkillREO3.transform.localPosition = Vector3.zero;
				premiumSkillREO3.GetComponent<MementoPairSet>().text1.text = dispData.Memoria.getPremiumSkillDataWithSkillID(2).Text;
				premiumSkillREO3.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), premiumSkillLearningData.Text, false);
				premiumSkillPageList.Add(premiumSkillREO3);
				GameObject premiumSkillREO4 = Instantiate(leoPage4.gameObject) as GameObject;
				premiumSkillREO4.transform.parent = premiumSkillPageParent.transform;
				premiumSkillREO4.transform.localScale = Vector3.one;
				premiumSkillREO4.transform.localPosition = Vector3.zero;
				premiumSkillREO4.GetComponent<MementoPairSet>().text1.text = dispData.Memoria.getPremiumSkillDataWithSkillID(3).Text;
				premiumSkillREO4.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), premiumSkillLearningData.Text, false);
				premiumSkillPageList.Add(premiumSkillREO4);
				GameObject premiumSkillREO5 = Instantiate(leoPage5.gameObject) as GameObject;
				premiumSkillREO5.transform.parent = premiumSkillPageParent.transform;
				premiumSkillREO5.transform.localScale = Vector3.one;
				premiumSkillREO5.transform.localPosition = Vector3.zero;
				premiumSkillREO5.GetComponent<MementoPairSet>().text1.text = dispData.Memoria.getPremiumSkillDataWithSkillID(4).Text;
				premiumSkillREO5.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), premiumSkillLearningData.Text, false);
				premiumSkillPageList.Add(premiumSkillREO5);
			} else if (dispData.Memoria.Cid == Define.CID_SEMIH) {
				// 3ページあるセミラミス
				for(int psId = 0; psId < 3; psId++) {
					// Define.CID_SEMIH builds up to three pages from skill IDs 0 to 2, skipping
					// missing ones; unlike the other cases, each page uses its own skill's
					// memento, name, speed and text.
					m_unit_premium_skill psData = dispData.Memoria.getPremiumSkillDataWithSkillID(psId);
					if (psData != null) {
						GameObject page = Instantiate(premiumSkillPageTemplate.gameObject) as GameObject;
						page.transform.parent = premiumSkillPageParent.transform;
						page.transform.localScale = Vector3.one;
						page.transform.localPosition = Vector3.zero;
						page.GetComponent<PremiumSkillSet>().Initialize(psData.getMemento(), psData.Name, psData.getChargeSpeedText(), psData.Text, false);
						premiumSkillPageList.Add(page);
					}
				}
			} else {
				// Any other memoria gets a single page from the learning set.
				GameObject premiumSkillP = Instantiate(premiumSkillPageTemplate.gameObject) as GameObject;
				premiumSkillP.transform.parent = premiumSkillPageParent.transform;
				premiumSkillP.transform.localScale = Vector3.one;
				premiumSkillP.transform.localPosition = Vector3.zero;
				premiumSkillP.GetComponent<PremiumSkillSet>().Initialize(premiumSkillLearningData.getMemento(), premiumSkillLearningData.Name, premiumSkillLearningData.getChargeSpeedText(), premiumSkillLearningData.Text, false);
				premiumSkillPageList.Add(premiumSkillP);
			}
		} else {
			TabPremiumSkill.SetActive(false);
		}

		//-----------------------
		// ボタンカーソル
		//-----------------------
		statusTabType = Menu_PartyScript.StatusTabType.None;
		// The None reset just before this ensures pushTab_Status's same-tab guard cannot skip it
		// when the previous memoria was left on the status tab.
		pushTab_Status();
		// The status tab opens on page 1, so only the right arrow shows.
		cursorL.SetActive(false);
		cursorR.SetActive(true);

		//-----------------------
		// 立ち絵読み込み
		//-----------------------
		gameObject.SetActive(true);
		// The object is activated before StartCoroutine because Unity cannot start coroutines on
		// an inactive object; the window itself stays hidden until waitIllustLoad finishes.
		window.gameObject.SetActive(false);
		AssetLoader.LoadIllust(char_data.Id);
		// Stops a wait left over from an earlier Initialize so only one coroutine reveals the
		// window; the string form is used for both calls because StopCoroutine by name only
		// matches coroutines started by name.
		StopCoroutine("waitIllustLoad");
		StartCoroutine("waitIllustLoad");
	}

	/// <summary>
	/// Recomputes slot labels, the experience gauge and every status row. Equipment adds flat
	/// values (scaled for Gilgamesh), abilities add flat values and percentages of base stats, and
	/// defense percentages are applied after all slots so they act on the summed defense.
	/// Over-fusion and plus bonuses are passed as separate totals rather than added into the main
	/// values.
	/// </summary>
	private void updateEquip()
	{
		// Two slots to start; raised by SlotFree abilities (capped at 4) and by equipment with the
		// AbilitySlot additional (no cap here). Shown as free/total, e.g. 3 total with 2 abilities
		// gives "1/3".
		restSlotNum = 2;
		useSlotNum = 0;
		float hp = dispData.Memoria.Hp;
		float def = dispData.Memoria.Def;
		float str = dispData.Memoria.Str;
		float agi = dispData.Memoria.Agi;
		float intelligence = dispData.Memoria.Int;
		float luk = dispData.Memoria.Luk;
		float mDef = dispData.Memoria.Mdef;
		int critical = 0;
		int avoid = 0;

		// If either Ikasama dice ability is equipped, the highest EffectRate among them replaces
		// the computed critical value.
		bool isIkasamaDice = false;
		int ikasamaRate = 0;
		List<float> defRate = new List<float>();
		List<float> mdefRate = new List<float>();

		// Multiplier for equipment stats; 1 except for a Gilgamesh memoria, where
		// u_character.calcWeaponRatioFromSkill(weaponSkill) sets it.
		float rebirthRatio = 1;
		if (dispData.Memoria.isGilgamesh()) {
			// ギルガメッシュ斬り補正
			rebirthRatio = u_character.calcWeaponRatioFromSkill(weaponSkill);
		}

		for(int slotId = 0; slotId < 5; slotId++) {
			SlotSet set = slotSetting[slotId];
			u_item equipItem = null;
			// Slot 0 of a dungeon chocobo shows its default weapon built at that weapon's LimitLv
			// instead of an owned item; other slots take the first non-null item whose EquipSlot
			// matches.
			if (dispData.Memoria.isDungeonChocobo && slotId == 0) {
				// ダンジョン用チョコボの装備表示は武器の参照先が異なる
				m_unit_character chocobo_char_data = dispData.Memoria.getChocoboUnitData(0);	// 初期チョコボ設定
				equipItem = MenuCommon.calcItemStatus(0, chocobo_char_data.DefWeapon, MasterData.UnitWeaponData[chocobo_char_data.DefWeapon].LimitLv);
			} else {
				foreach (u_item item in dispData.Item) {
					if (item != null && item.EquipSlot == slotId) {
						equipItem = item;
						break;
					}
				}
			}
			if (equipItem != null) {
				// スロット情報
				bool freeSlot = false;
				bool limitover = false;

				// ステータス計算
				switch(equipItem.Kind) {
				// Each equipment stat is scaled then floored separately, e.g. Str 45 with ratio
				// 1.5 adds 67.
				case 0:			// 装備品
					hp				+= Mathf.Floor( equipItem.Hp * rebirthRatio);
					def				+= Mathf.Floor( equipItem.Def * rebirthRatio);
					str				+= Mathf.Floor( equipItem.Str * rebirthRatio);
					agi				+= Mathf.Floor( equipItem.Agi * rebirthRatio);
					intelligence	+= Mathf.Floor( equipItem.Int * rebirthRatio);
					luk				+= Mathf.Floor( equipItem.Luk * rebirthRatio);
					mDef			+= Mathf.Floor( equipItem.Mdef * rebirthRatio);
					critical		+= Mathf.FloorToInt( equipItem.getCritical() * rebirthRatio );
					avoid			+= Mathf.FloorToInt( equipItem.getAvoid() * rebirthRatio );
					// Equipment with this learned additional adds one ability slot.
					if (equipItem.isLearningAdditionalType(m_mystic_additional.AdditionalType.AbilitySlot)) {
						restSlotNum++;		// 装備スロット＋１
					}
					// ステータス詳細
					limitover = equipItem.getLimitBreakDamage() > 0;
					break;
				// Kind 2 is an ability and always counts as one used slot; abilities flagged
				// LeaderStatus add no stats here. Other kinds leave the stats untouched but still
				// show their name in the slot.
				case 2:			// アビリティ
					m_unit_ability ability = (m_unit_ability)equipItem.getEquipData();
					useSlotNum++;
					// スロット情報
					if (ability.SlotFree) {
						// SlotFree raises the total, capped at 4, and flags the slot as free.
						restSlotNum++;
						if (restSlotNum > 4) {
							restSlotNum = 4;
						}
						freeSlot = true;
					}
					// ステータス計算
					if (!ability.LeaderStatus) {
						// 基本値
						hp			+= ability.Hp;
						def			+= ability.Def;
						str			+= ability.Str;
						agi			+= ability.Agi;
						intelligence+= ability.Int;
						luk			+= ability.Luk;
						mDef		+= ability.Mdef;
						// 成長値
						hp			+= dispData.Memoria.Hp  * (ability.HpRate  / 100f);
						// Rate fields are percentages of the memoria's base stat, not the running
						// total: base Str 200 with StrRate 10 adds 20 whatever equipment added.
						str			+= dispData.Memoria.Str * (ability.StrRate / 100f);
						agi			+= dispData.Memoria.Agi * (ability.AgiRate / 100f);
						intelligence+= dispData.Memoria.Int * (ability.IntRate / 100f);
						luk			+= dispData.Memoria.Luk * (ability.LukRate / 100f);
						// 命中·回避
						critical	+= ability.Critical;
						avoid		+= ability.Avoid;
						// 防御
						if(ability.DefRate > 0) {
							// Defense percentages are only collected here and applied after every
							// slot has been summed.
							defRate.Add(ability.DefRate / 100.0f);
						}
						if (ability.MdefRate > 0) {
							mdefRate.Add(ability.MdefRate / 100.0f);
						}
					}
					// Either dice ID turns on the override; the larger EffectRate wins when both
					// are equipped.
					if(ability.Id == Define.IID_IKASAMADICE || ability.Id == Define.IID_IKASAMADICE_R6) {
						isIkasamaDice = true;
						if (ikasamaRate < ability.EffectRate) {
							ikasamaRate = ability.EffectRate;
						}
					}
					break;
				}
				// スロット反映
				set.Initialize(equipItem.getItemName(), false, freeSlot, limitover);
			} else {
				// 空スロット
				set.Initialize(MenuCommon.NoDispString, false, false, false);
			}
		}

		// スロット
		restSlotLabel.text = string.Format("{0}/{1}", restSlotNum - useSlotNum, restSlotNum);

		// 経験値
		int restExp = MenuCommon.RestChocoboExp(dispData.Memoria);
		// The gauge shows the earned share of the current level: need 100 with 30 remaining fills
		// 0.7; need 0 fills it completely without dividing.
		int needExp = MenuCommon.NeedChocoboExp(dispData.Memoria);
		int gaugeExp = needExp - restExp;
		restExpLabel.text = restExp.ToString();
		if (needExp > 0) {
			expGauge.setGaugeNonCallback((float)gaugeExp / (float)needExp);
		} else {
			expGauge.setGaugeNonCallback(1f);
		}

		int overFusionHp = 0;
		int overFusionStr = 0;
		int overFusionInt = 0;
		int overFusionAgi = 0;
		int overFusionLuk = 0;
		// Sums UnitOverFusionData for keys 0 to OverFusionNum - 1, one entry per fusion; missing
		// keys add nothing.
		for (int fusionIndex = 0; fusionIndex < dispData.Memoria.OverFusionNum; fusionIndex++) {
			if (MasterData.UnitOverFusionData.ContainsKey(fusionIndex)) {
				m_unit_over_fusion overFusionData = MasterData.UnitOverFusionData[fusionIndex];
				overFusionHp += overFusionData.UpHP;
				overFusionStr += overFusionData.UpStr;
				overFusionInt += overFusionData.UpInt;
				overFusionAgi += overFusionData.UpAgi;
				overFusionLuk += overFusionData.UpLuk;
			}
		}

		int plusStatusHp = dispData.Memoria.PlusHp;
		int plusStatusStr = dispData.Memoria.PlusStr;
		int plusStatusInt = dispData.Memoria.PlusInt;
		int plusStatusAgi = dispData.Memoria.PlusAgi;
		int plusStatusLuk = dispData.Memoria.PlusLuk;
		// Number of plus fusions implied by each plus value, rounded up: PlusHp 25 with UpHp 10
		// gives 3.
		int plusStatusFusionHp = Mathf.CeilToInt((float)dispData.Memoria.PlusHp / (float)MasterData.PlusFusionData.UpHp);
		int plusStatusFusionStr = Mathf.CeilToInt((float)dispData.Memoria.PlusStr / (float)MasterData.PlusFusionData.UpStr);
		int plusStatusFusionInt = Mathf.CeilToInt((float)dispData.Memoria.PlusInt / (float)MasterData.PlusFusionData.UpInt);
		int plusStatusFusionAgi = Mathf.CeilToInt((float)dispData.Memoria.PlusAgi / (float)MasterData.PlusFusionData.UpAgi);
		int plusStatusFusionLuk = Mathf.CeilToInt((float)dispData.Memoria.PlusLuk / (float)MasterData.PlusFusionData.UpLuk);

		// Totals including over-fusion and plus bonuses, taken from the stats before the clamps
		// below and clamped on their own (HP to at least 1, the rest to at least 0).
		int overFusionStatusHp = (int)hp + overFusionHp + plusStatusHp;
		int overFusionStatusStr = (int)str + overFusionStr + plusStatusStr;
		int overFusionStatusInt = (int)intelligence + overFusionInt + plusStatusInt;
		int overFusionStatusAgi = (int)agi + overFusionAgi + plusStatusAgi;
		int overFusionStatusLuk = (int)luk + overFusionLuk + plusStatusLuk;
		overFusionStatusHp = Math.Max(overFusionStatusHp, 1);
		overFusionStatusStr = Math.Max(overFusionStatusStr, 0);
		overFusionStatusInt = Math.Max(overFusionStatusInt, 0);
		overFusionStatusAgi = Math.Max(overFusionStatusAgi, 0);
		overFusionStatusLuk = Math.Max(overFusionStatusLuk, 0);

		// 防御%計算
		float defRateAmount = 0;
		// Every rate is applied to the same summed defense, so rates add rather than compound: def
		// 100 with 10% and 20% becomes 130. Magic defense below works the same way.
		foreach(var rate in defRate) {
			defRateAmount += def * rate;
		}
		def += defRateAmount;

		// 魔防%計算
		float mdefRateAmount = 0;
		foreach (var rate in mdefRate) {
			mdefRateAmount += mDef * rate;
		}
		mDef += mdefRateAmount;

		// HP is held at 1 or more and the other stats at 0 or more before display.
		hp				= Math.Max(hp, 1);
		def				= Math.Max(def, 0);
		str				= Math.Max(str, 0);
		agi				= Math.Max(agi, 0);
		intelligence	= Math.Max(intelligence, 0);
		luk				= Math.Max(luk, 0);
		mDef			= Math.Max(mDef, 0);

		//-----------------------
		// ステータス欄
		//-----------------------
		statusLv.Initialize(dispData.Memoria.Lv, 0, 0, 0, false);
		// The first value excludes over-fusion and plus bonuses; the second includes them,
		// followed by the plus-fusion count and the bonus sum.
		statusHP.Initialize((int)hp, overFusionStatusHp, plusStatusFusionHp, overFusionHp + plusStatusHp, false);
		statusStr.Initialize((int)str, overFusionStatusStr, plusStatusFusionStr, overFusionStr + plusStatusStr, false);
		statusInt.Initialize((int)intelligence, overFusionStatusInt, plusStatusFusionInt, overFusionInt + plusStatusInt, false);
		statusAgi.Initialize((int)agi, overFusionStatusAgi, plusStatusFusionAgi, overFusionAgi + plusStatusAgi, false);
		statusLuk.Initialize((int)luk, overFusionStatusLuk, plusStatusFusionLuk, overFusionLuk + plusStatusLuk, false);

		// Defense and magic defense have no fusion bonuses, so zeros are passed.
		statusDef.Initialize((int)def, 0, 0, 0, false);
		statusMdef.Initialize((int)mDef, 0, 0, 0, false);
		// Avoid is one fifth of Agi including bonuses plus the summed avoid, clamped to 0–100: Agi
		// total 200 with avoid 5 gives 45. This row and critical pass true as the last argument.
		statusAvoid.Initialize(Math.Max(0, Math.Min(100, (int)((agi + overFusionAgi + plusStatusAgi) / 5 + avoid))),
								0, 0, 0, true );
		// Critical uses the same formula with Luk, unless an Ikasama dice ability is equipped, in
		// which case its EffectRate is shown without clamping.
		statusCri.Initialize(isIkasamaDice ? ikasamaRate : Math.Max(0, Math.Min(100, (int)((luk + overFusionLuk + plusStatusLuk) / 5 + critical))),
								0, 0, 0, true );
	}

	/// <summary>
	/// 画像読み込み待ち
	/// </summary>
	private IEnumerator waitIllustLoad()
	{
		// Polls once per frame until AssetLoader reports loading done, then picks the
		// illustration.
		while (!AssetLoader.IsLoadEnd()) {
			yield return 0;
		}
		m_unit_character char_data = dispData.Memoria.getUnitData();
		m_unit_character chocobo_char_data = dispData.Memoria.getChocoboUnitData(0);
		string exaStr = string.Empty;
		// PREMIUM units use the illustration name with an "e" suffix, e.g. Gid 7 gives
		// "Illust_Job_007e"; others get "Illust_Job_007".
		if (char_data.Kind == Unit.CharacterKind.PREMIUM) {
			exaStr = "e";
		}
		premiumIllust.atlas = AssetLoader.GetCharaIllustAtlas(char_data.Gid);
		premiumIllust.spriteName = string.Format("Illust_Job_{0:D3}" + exaStr, char_data.Gid);
		// If the atlas lacks that sprite, the small dot sprite is shown instead.
		if (premiumIllust.GetAtlasSprite() == null) {
			premiumIllust.gameObject.SetActive(false);
			dotIllust.gameObject.SetActive(true);
			dotIllust.atlas = AssetLoader.GetCharaAtlas();
			dotIllust.spriteName = string.Format("Menu_Job_{0:D3}_0", char_data.Gid);
		} else {
			premiumIllust.gameObject.SetActive(true);
			dotIllust.gameObject.SetActive(false);
		}

		// Revealed only here, so the window never appears before the illustration or its fallback
		// is set.
		window.gameObject.SetActive(true);
	}


	#endregion

	#region UPDATE

	/// <summary>
	/// Shows status page 1 with only the right arrow and hides the other tab windows; a repeat
	/// press on the active tab does nothing, so the current status page is kept.
	/// </summary>
	private void pushTab_Status()
	{
		if (statusTabType != Menu_PartyScript.StatusTabType.Status) {
			statusTabType = Menu_PartyScript.StatusTabType.Status;
			TabStatus_On.SetActive(true);
			TabJobSkill_On.gameObject.SetActive(false);
			TabLeaderSkill_On.SetActive(false);
			TabPremiumSkill_On.gameObject.SetActive(false);
			cursorL.SetActive(false);
			cursorR.SetActive(true);
			statusPage1.SetActive(true);
			statusPage2.SetActive(false);
			pageDisp.text = string.Empty;
			windowStatus.SetActive(true);
			windowJobSkill.SetActive(false);
			windowLeaderSkill.SetActive(false);
			windowPremiumSkill.SetActive(false);
		}
	}
	/// <summary>
	/// Switching to the job skill tab always restarts at page 0; jobSkillInfoUpdate then sets the
	/// arrows and page counter, which is why they are not set here.
	/// </summary>
	private void pushTab_JobSkill()
	{
		if (statusTabType != Menu_PartyScript.StatusTabType.Skill) {
			statusTabType = Menu_PartyScript.StatusTabType.Skill;
			TabStatus_On.SetActive(false);
			TabJobSkill_On.gameObject.SetActive(true);
			TabLeaderSkill_On.SetActive(false);
			TabPremiumSkill_On.gameObject.SetActive(false);
			jobSkillPageNum = 0;
			jobSkillInfoUpdate();
			windowStatus.SetActive(false);
			windowJobSkill.SetActive(true);
			windowLeaderSkill.SetActive(false);
			windowPremiumSkill.SetActive(false);
		}
	}
	/// <summary>
	/// The leader skill tab has a single page, so both arrows are hidden.
	/// </summary>
	private void pushTab_LeaderSkill()
	{
		if (statusTabType != Menu_PartyScript.StatusTabType.Leader) {
			statusTabType = Menu_PartyScript.StatusTabType.Leader;
			TabStatus_On.SetActive(false);
			TabJobSkill_On.gameObject.SetActive(false);
			TabLeaderSkill_On.SetActive(true);
			TabPremiumSkill_On.gameObject.SetActive(false);
			cursorL.SetActive(false);
			cursorR.SetActive(false);
			pageDisp.text = string.Empty;
			windowStatus.SetActive(false);
			windowJobSkill.SetActive(false);
			windowLeaderSkill.SetActive(true);
			windowPremiumSkill.SetActive(false);
		}
	}
	/// <summary>
	/// Starts at the first premium page; the right arrow shows only with two or more pages, and
	/// pageDisp stays empty because premium pages have no counter.
	/// </summary>
	private void pushTab_PremiumSkill()
	{
		if (statusTabType != Menu_PartyScript.StatusTabType.PremiumSkill) {
			statusTabType = Menu_PartyScript.StatusTabType.PremiumSkill;
			TabStatus_On.SetActive(false);
			TabJobSkill_On.gameObject.SetActive(false);
			TabLeaderSkill_On.SetActive(false);
			TabPremiumSkill_On.gameObject.SetActive(true);
			premiumSkillPage = 0;
			if (premiumSkillPageList.Count > 1) {
				cursorL.SetActive(false);
				cursorR.SetActive(true);
			} else {
				cursorL.SetActive(false);
				cursorR.SetActive(false);
			}
			updatePremiumSkillPage();
			pageDisp.text = string.Empty;
			windowStatus.SetActive(false);
			windowJobSkill.SetActive(false);
			windowLeaderSkill.SetActive(false);
			windowPremiumSkill.SetActive(true);
		}
	}

	/// <summary>
	/// Behaviour depends on the active tab; on the leader tab nothing happens.
	/// </summary>
	private void pushCursorL()
	{
		if (statusTabType == Menu_PartyScript.StatusTabType.Status) {
			statusPage1.SetActive(true);
			statusPage2.SetActive(false);
			cursorL.SetActive(false);
			cursorR.SetActive(true);

		} else if (statusTabType == Menu_PartyScript.StatusTabType.PremiumSkill) {
			// Steps back and clamps at 0; at the first page only the right arrow remains.
			premiumSkillPage--;
			if (premiumSkillPage <= 0) {
				premiumSkillPage = 0;
				cursorL.SetActive(false);
				cursorR.SetActive(true);
			} else {
				cursorL.SetActive(true);
				cursorR.SetActive(true);
			}
			updatePremiumSkillPage();
		} else if (statusTabType == Menu_PartyScript.StatusTabType.Skill && jobSkillPageNum > 0) {
			// Only moves when not on the first page; jobSkillInfoUpdate refreshes the text,
			// counter and arrows.
			jobSkillPageNum--;
			jobSkillInfoUpdate();
		}
	}
	/// <summary>
	/// Status shows page 2 with only the left arrow, premium steps forward, and job skill advances
	/// unless on its last page.
	/// </summary>
	private void pushCursorR()
	{
		if (statusTabType == Menu_PartyScript.StatusTabType.Status) {
			statusPage1.SetActive(false);
			statusPage2.SetActive(true);
			cursorL.SetActive(true);
			cursorR.SetActive(false);

		} else if (statusTabType == Menu_PartyScript.StatusTabType.PremiumSkill) {
			premiumSkillPage++;
			// Clamps at the last page: with 3 pages, moving from 0 to 1 shows both arrows, moving
			// to 2 hides the right one.
			if (premiumSkillPage >= premiumSkillPageList.Count - 1) {
				premiumSkillPage = premiumSkillPageList.Count - 1;
				cursorL.SetActive(true);
				cursorR.SetActive(false);
			} else {
				cursorL.SetActive(true);
				cursorR.SetActive(true);
			}
			updatePremiumSkillPage();
		} else if (statusTabType == Menu_PartyScript.StatusTabType.Skill && jobSkillPageNum < jobSkillInfo.Count - 1) {
			jobSkillPageNum++;
			jobSkillInfoUpdate();
		}
	}

	/// <summary>
	/// Activates only the page whose index equals premiumSkillPage and hides every other page.
	/// </summary>
	private void updatePremiumSkillPage()
	{
		for (int index = 0; index < premiumSkillPageList.Count; index++) {
			premiumSkillPageList[index].SetActive(index == premiumSkillPage);
		}
	}

	/// <summary>
	/// Shows the current job skill text page with its counter and arrows; with no pages, both
	/// arrows hide, the counter clears and jobSkillText is left as it was.
	/// </summary>
	private void jobSkillInfoUpdate()
	{
		if (jobSkillInfo != null && jobSkillInfo.Count > 0) {
			jobSkillText.text = jobSkillInfo[jobSkillPageNum];
			if (jobSkillInfo.Count > 1) {
				// The counter is 1-based and shown only for multiple pages, e.g. index 1 of 3
				// pages shows "2/3".
				pageDisp.text = string.Format( "{0}/{1}", jobSkillPageNum + 1,  jobSkillInfo.Count);
			} else {
				pageDisp.text = string.Empty;
			}

			// Clamps the index at either end; on the first page the right arrow shows only when
			// another page exists.
			if (jobSkillPageNum <= 0) {
				jobSkillPageNum = 0;
				cursorL.SetActive(false);
				cursorR.SetActive(jobSkillInfo.Count > 1);
			} else if (jobSkillPageNum >= jobSkillInfo.Count - 1) {
				jobSkillPageNum = jobSkillInfo.Count - 1;
				cursorR.SetActive(false);
				cursorL.SetActive(true);
			} else {
				cursorL.SetActive(true);
				cursorR.SetActive(true);
			}
		} else {
			cursorL.SetActive(false);
			cursorR.SetActive(false);
			pageDisp.text = string.Empty;
		}
	}

	#endregion
}
