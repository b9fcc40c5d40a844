/*
 * Fills and sizes a skill info popup for a party member: Set shows a leader or friend skill,
 * SetPremium shows premium skill text chosen by the member's job id and character data, and
 * SetSupport shows a support skill with a character cut-in sprite. Each variant activates
 * gobjBaseWindow, writes textTitle and textSkillInfo, and sets gobjWindow's y scale either to a
 * fixed 180 or from the printed height of the text. Only Set and End toggle the BattleMain scene;
 * SetPremium and SetSupport leave the scene untouched, and EndPremium only hides the window.
 */
using UnityEngine;
using SkillData = m_unit_leader_skill;

public class LeaderSkillWindow : MonoBehaviour
{
	public GameObject	gobjBaseWindow;
	public UILabel		textSkillInfo;
	public UILabel		textTitle;
	public GameObject	gobjBattleMain;
	public GameObject	gobjWindow;
	public GameObject	gobjCommandList;
	public GameObject	gobjSupportMemoria;

	public GameObject	gobjIcon;

	private void Start()
	{
		// Resets the popup to its parent's origin and starts it hidden; the Set methods later
		// reactivate gobjBaseWindow.
		gameObject.transform.localPosition = Vector3.zero;
		gobjBaseWindow.SetActive(false);
		gobjSupportMemoria.SetActive(false);
	}

	public void Set(int id)
	{
		gobjBaseWindow.SetActive(true);
		gobjCommandList.SetActive(false);
		gobjSupportMemoria.SetActive(false);
		gobjIcon.SetActive(false);

		// id indexes the GameResData.player table, and the entry at index 4 gets the friend skill
		// title below instead of the leader skill title.
		int skillID = GameResData.player[id].leaderSkillData.id;

		SkillData leaderSkill = MasterData.UnitLeaderSkillData[skillID];

		leaderSkill.SkillLv		= GameResData.player[id].leaderSkillData.lv;
		// getInfoText receives true only when the member's job id equals Define.CID_CHOCOBO; the
		// member's skill level is assigned to the master record first.
		textSkillInfo.text		= leaderSkill.getInfoText(GameResData.player[id].jobId == Define.CID_CHOCOBO);

		if (id == 4)
		{
			textTitle.text = "フレンドスキル";
		}
		else
		{
			textTitle.text = "リーダースキル";
		}

		// Disables the battle scene while the popup is open; End makes the matching
		// SceneEnable(true, false) call.
		gobjBattleMain.GetComponent<BattleMain>().SceneEnable(false, false);

		// The window background's y scale acts as its height; 180 is the fixed height used by
		// every branch that does not measure its text.
		Vector3 locScale = gobjWindow.transform.localScale;
		locScale.y = 180;
		gobjWindow.transform.localScale = locScale;
	}

	/// <summary>
	/// mId indexes GameResData.player; the premium record supplies the default title and the master
	/// skill entry, and the member's character record supplies the Cid and Kind that, with the job
	/// id, pick the branch below.
	/// </summary>
	public void SetPremium(int mId)
	{
		gobjBaseWindow.SetActive(true);
		gobjSupportMemoria.SetActive(false);

		gobjIcon.SetActive(false);

		textTitle.text = GameResData.player[mId].premiumData.name;
		int index = GameResData.player[mId].premiumData.master_id;
		m_unit_premium_skill skill = MasterData.UnitPremiumSkill[index];

		int charaIndex = GameResData.player[mId].masterId;
		m_unit_character charaData = MasterData.UnitCharacterData[charaIndex];
		// Default position; some branches move the window again, and every measured branch
		// overrides it last.
		gobjBaseWindow.transform.localPosition = new Vector3(0, -242, -20);
		// Taken when all four Memento slots of the skill are 1 or the character Kind is 2: lists
		// the premium entries of the same character.
		if ((skill.Memento[0] == 1 && skill.Memento[1] == 1 && skill.Memento[2] == 1 && skill.Memento[3] == 1) || charaData.Kind == 2)
		{
			string premiumText = string.Empty;
			// start -1 admits every SkillId from 0 upward; job 86 raises it to 0 so the SkillId 0
			// entry is skipped, and SkillId 10 is excluded for all jobs.
			int start = -1;
			bool addLine = true;
			if (GameResData.player[mId].jobId == 86)
			{
				addLine = false;
				start = 0;
			}
			// Yellow colour-tagged labels indexed by count: job 86 prefixes each matching entry
			// with the next label, while job 291 leaves its first entry unlabelled and labels the
			// following ones, so job 86 has room for four entries and job 291 for five.
			string[] stText = { "[FFEF00]力　：[-]", "[FFEF00]知恵：[-]", "[FFEF00]祈り：[-]", "[FFEF00]守り：[-]" };
			int count = 0;
			// Walks keys 0, 1, 2 and so on, stopping once Count existing keys have been visited so
			// gaps are skipped; i advances only on an existing key, while continue still runs j++.
			// Example: keys {0,2,3} visit j=0, 2, 3 and stop with i=3.
			for (int i = 0, j = 0; i < MasterData.UnitPremiumSkill.Count; j++)
			{
				if (!MasterData.UnitPremiumSkill.ContainsKey(j)) continue;
				m_unit_premium_skill ups = MasterData.UnitPremiumSkill[j];
				if (charaData.Cid == ups.Cid && ups.SkillId > start && ups.SkillId != 10)
				{
					// Entries are separated by a blank line, or by a single newline for job 86;
					// nothing is added before the first entry.
					if (premiumText != string.Empty)
					{
						premiumText += "\n";
						if (addLine)
						{
							premiumText += "\n";
						}
					}
					if (GameResData.player[mId].jobId == 86)
					{
						premiumText += stText[count];
						count++;
					}
					if (GameResData.player[mId].jobId == 291)
					{
						if (count > 0)
						{
							premiumText += stText[count-1];
						}
						count++;
					}
					premiumText += ups.Text;
				}
				i++;
			}
			textSkillInfo.text = premiumText;
			// This position is overwritten by the sizing block below whenever gobjCommandList is
			// assigned.
			if (GameResData.player[mId].jobId == 291 || GameResData.player[mId].jobId == 356)
			{
				gobjBaseWindow.transform.localPosition = new Vector3(0, -110, -20);
			}
			if (gobjCommandList != null)
			{
				UIFont font = textSkillInfo.font;
				// Height is the printed text size times the label's y scale; the window grows to
				// 88 plus that height and is placed at y = -286 + height/2. Example: height 100
				// gives y scale 188 and y position -236.
				Vector2 size = font.CalculatePrintedSize(textSkillInfo.text, false, UIFont.SymbolStyle.None);
				float height = size.y * textSkillInfo.transform.localScale.y;
				Vector3 locScale = gobjWindow.transform.localScale;
				locScale.y = 88 + height;
				gobjCommandList.SetActive(false);
				gobjWindow.transform.localScale = locScale;
				gobjBaseWindow.transform.localPosition = new Vector3(0, -286+(height/2f), -20);
			}
		}
		else if (GameResData.player[mId].jobId == 124)
		{
			// Shows only the first entry of this character with SkillId above 0, found with the
			// same key walk, then appends the frog count.
			int i = 0;
			for (int j = 0; i < MasterData.UnitPremiumSkill.Count; j++)
			{
				if (!MasterData.UnitPremiumSkill.ContainsKey(j)) continue;
				m_unit_premium_skill ups = MasterData.UnitPremiumSkill[j];
				if (charaData.Cid == ups.Cid && ups.SkillId > 0)
				{
					textSkillInfo.text = ups.Text;
					break;
				}
				i++;
			}
			// The own count is user frogs plus the quest total, capped at 100; index 4 uses the
			// guest count instead, with no cap.
			int frog = (QuestResData.userFrog + QuestResData.frogTotal);
			if (frog > 100) frog = 100;
			if (mId == 4)
			{
				frog = QuestResData.guestFrog;
			}
			textSkillInfo.text += "\n捕まえたカエルの数:"+frog;
			if (gobjCommandList != null)
			{
				Vector3 locScale = gobjWindow.transform.localScale;
				locScale.y = 180;
				gobjCommandList.SetActive(false);
				gobjWindow.transform.localScale = locScale;
			}
		}
		else if (GameResData.player[mId].jobId == 416)
		{
			// Lists every entry of this character: the first also supplies the title, the second
			// and third get fixed heading lines, and paragraphs are split by blank lines.
			string premiumText = string.Empty;
			int count = 0;
			for (int i = 0, j = 0; i < MasterData.UnitPremiumSkill.Count; j++)
			{
				if (!MasterData.UnitPremiumSkill.ContainsKey(j)) continue;
				m_unit_premium_skill ups = MasterData.UnitPremiumSkill[j];
				if (charaData.Cid == ups.Cid)
				{
					if (premiumText != string.Empty)
					{
						premiumText += "\n\n";
					}
					if (count == 0)
					{
						textTitle.text = ups.Name;
					}
					else if (count == 1)
					{
						premiumText += "ルクスアロー\n";
					}
					else if (count == 2)
					{
						premiumText += "ステラアロー\n";
					}
					premiumText += ups.Text;
					count++;
				}
				i++;
			}
			textSkillInfo.text = premiumText;
			gobjBaseWindow.transform.localPosition = new Vector3(0, -110, -20);
			if (gobjCommandList != null)
			{
				UIFont font = textSkillInfo.font;
				Vector2 size = font.CalculatePrintedSize(textSkillInfo.text, false, UIFont.SymbolStyle.None);
				float height = size.y * textSkillInfo.transform.localScale.y;
				Vector3 locScale = gobjWindow.transform.localScale;
				locScale.y = 88 + height;
				gobjCommandList.SetActive(false);
				gobjWindow.transform.localScale = locScale;
				gobjBaseWindow.transform.localPosition = new Vector3(0, -286+(height/2f), -20);
			}
		}
		else if (GameResData.player[mId].jobId == 418 || GameResData.player[mId].jobId == 407 || GameResData.player[mId].jobId == 429 || GameResData.player[mId].jobId == 448 || GameResData.player[mId].jobId == 438 || GameResData.player[mId].jobId == 437 || GameResData.player[mId].jobId == 468 || GameResData.player[mId].jobId == 464 || GameResData.player[mId].jobId == 208 || GameResData.player[mId].jobId == 364 || GameResData.player[mId].jobId == 490)
		{
			// Each entry ends with a newline and another newline goes between entries, so
			// paragraphs are separated by a blank line and the text ends with a newline that the
			// measured height includes.
			textSkillInfo.text = string.Empty;
			for (int i = 0, j = 0; i < MasterData.UnitPremiumSkill.Count; j++)
			{
				if (!MasterData.UnitPremiumSkill.ContainsKey(j)) continue;
				m_unit_premium_skill ups = MasterData.UnitPremiumSkill[j];
				if (charaData.Cid == ups.Cid)
				{
					if (textSkillInfo.text != string.Empty)
					{
						textSkillInfo.text += "\n";
					}
					textSkillInfo.text += ups.Text+"\n";
				}
				i++;
			}
			if (gobjCommandList != null)
			{
				UIFont font = textSkillInfo.font;
				Vector2 size = font.CalculatePrintedSize(textSkillInfo.text, false, UIFont.SymbolStyle.None);
				float height = size.y * textSkillInfo.transform.localScale.y;
				Vector3 locScale = gobjWindow.transform.localScale;
				locScale.y = 88 + height;
				gobjCommandList.SetActive(false);
				gobjWindow.transform.localScale = locScale;
				gobjBaseWindow.transform.localPosition = new Vector3(0, -286+(height/2f), -20);
			}
		}
		else
		{
			// Default branch: the premium skill's own text at the fixed height, with the command
			// list shown again only for job 66.
			textSkillInfo.text = skill.Text;
			if (gobjCommandList != null)
			{
				Vector3 locScale = gobjWindow.transform.localScale;
				locScale.y = 180;
				gobjCommandList.SetActive(false);
				if (GameResData.player[mId].jobId == 66)
				{
					gobjCommandList.SetActive(true);
				}
				gobjWindow.transform.localScale = locScale;
			}
		}
	}

	public void End()
	{
		// Hides the popup and re-enables the battle scene that Set disabled.
		gobjBaseWindow.SetActive(false);
		gobjBattleMain.GetComponent<BattleMain>().SceneEnable(true, false);
	}

	/// <summary>
	/// Hides the popup without touching BattleMain, matching SetPremium, which never disables the
	/// scene.
	/// </summary>
	public void EndPremium()
	{
		gobjBaseWindow.SetActive(false);
	}

	/// <summary>
	/// id indexes GameResData.support; the cut-in sprite name pads the support cid to three digits,
	/// so cid 7 gives CharaCut_007_0.
	/// </summary>
	public void SetSupport(int id)
	{
		gobjBaseWindow.SetActive(true);
		gobjSupportMemoria.SetActive(true);

		gobjIcon.SetActive(true);

		gobjCommandList.SetActive(false);

		UISprite icon = gobjSupportMemoria.GetComponent<UISprite>();
		icon.atlas = AssetLoader.GetCharaCutAtlas();
		icon.spriteName = "CharaCut_" + GameResData.support[id].cid.ToString("000") + "_0";

		textTitle.text = "サポートスキル";

		Vector3 locScale = gobjWindow.transform.localScale;
		locScale.y = 180;
		gobjWindow.transform.localScale = locScale;
	}
}
