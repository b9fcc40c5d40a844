/*
 * Compares two characters slot by slot for a parameter trade, then previews the result of swapping
 * the chosen slots. Initialize fills checkChange, one flag per CompareList value, for each stat
 * where the material is higher and for job or premium skills that must or may move. It then shows
 * the seals, arrows and change buttons that match. The user can toggle the optional skill swaps.
 * Confirming runs updateConfirm, which builds swapped clones and job-skill level maps and passes
 * them to transParamMenu. Execute rewrites skill ids to the previewed levels and moves to the
 * material check; cancel re-runs Initialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransParamMain : MonoBehaviour
{
	private enum TransParamMode
	{
		Compare,
		Confirm
	}

	/// <summary>
	/// The values index checkChange and the seal arrays: 0-2 grade, exp and over-fusion; 3-8 the
	/// plus stats; 9 job skill; 10 premium skill; 11 job-skill level. Each *_max member aliases the
	/// first index past its group, so max is 12.
	/// </summary>
	private enum CompareList
	{
		Grade,
		Exp,
		OverFusion,
		normal_max,
		PlusLimit = 3,
		PlusHP,
		PlusStr,
		PlusInt,
		PlusAgi,
		PlusLuk,
		compare_max = 9,
		JobSkill = 9,
		PremiumSkill,
		seal_max = 11,
		JobSkillLv = 11,
		max
	}

	public Menu_TransParam transParamMenu;

	public TransMemoriaSet baseSet;

	public TransMemoriaSet matSet;

	public SealSet baseSeal;

	public SealSet matSeal;

	public TransArrowSet gradeArrow;

	public TransArrowSet expArrow;

	public TransArrowSet ofArrow;

	public TransArrowSet plusArrow;

	public TransArrowSet jsArrow;

	public TransArrowSet psArrow;

	public TransArrowSet jslvArrow;

	public GameObject jsChangeButton;

	public GameObject psChangeButton;

	public UISprite jsChangeButtonSpr;

	public UISprite psChangeButtonSpr;

	public GameObject confirmButton;

	public ItemTemplateEnabledManager confirmButtonMng;

	public BoxCollider confirmButtonCollider;

	public GameObject execButton;

	public GameObject cancelButton;

	public GameObject baseWindow;

	public GameObject matWindow;

	public GameObject baseJobSkillLvButton;

	public GameObject matJobSkillLvButton;

	private u_character baseMemoria;

	private u_character matMemoria;

	/// <summary>
	/// Size 12 matches CompareList.max. A true slot is swapped between the two characters when the
	/// preview is built.
	/// </summary>
	private bool[] checkChange = new bool[12];

	private TransParamMain.TransParamMode transParamMode;

	/// <summary>
	/// True when the job-skill move is forced. The change button then cannot toggle slot 9, and the
	/// arrow shows even if the slot is off.
	/// </summary>
	private bool compJobskill;

	private bool compPremiumskill;

	/// <summary>
	/// Built in CompareList order for slots 0-10 only, with no entry for slot 11, so code indexing
	/// these arrays must stay below 11.
	/// </summary>
	private UISprite[] baseSealSet;

	private UISprite[] matSealSet;

	private static readonly string ChangeButtonName = "Menu_TransChangeBtn_0";

	private static readonly string NoChangeButtonName = "Menu_TransChangeBtn_1";

	private u_character confirmBaseMemoria;

	private u_character confirmMatMemoria;

	/// <summary>
	/// Both maps go from skill kind to level. updateConfirm fills them with the higher level on the
	/// base and the lower on the material.
	/// </summary>
	private Dictionary<int, int> previewBaseJvLv = new Dictionary<int, int>();

	private Dictionary<int, int> previewMatJvLv = new Dictionary<int, int>();

	public void Initialize(u_character base_memoria, u_character mat_memoria)
	{
		this.baseSealSet = new UISprite[]
		{
			this.baseSeal.grade,
			this.baseSeal.exp,
			this.baseSeal.overFusion,
			this.baseSeal.plusLimit,
			this.baseSeal.plusHP,
			this.baseSeal.plusStr,
			this.baseSeal.plusInt,
			this.baseSeal.plusAgi,
			this.baseSeal.plusLuk,
			this.baseSeal.jobSkill,
			this.baseSeal.premiumSkill
		};
		this.matSealSet = new UISprite[]
		{
			this.matSeal.grade,
			this.matSeal.exp,
			this.matSeal.overFusion,
			this.matSeal.plusLimit,
			this.matSeal.plusHP,
			this.matSeal.plusStr,
			this.matSeal.plusInt,
			this.matSeal.plusAgi,
			this.matSeal.plusLuk,
			this.matSeal.jobSkill,
			this.matSeal.premiumSkill
		};
		this.baseMemoria = base_memoria;
		this.matMemoria = mat_memoria;
		this.transParamMode = TransParamMain.TransParamMode.Compare;
		// Cleared here and set only by selectBase, so it records whether the current flow began
		// from a base selection.
		Menu_TransParam.isBaseChange = false;
		this.baseWindow.SetActive(true);
		this.matWindow.SetActive(true);
		this.baseSet.setMemoria(this.baseMemoria);
		this.matSet.setMemoria(this.matMemoria);
		this.compJobskill = false;
		this.compPremiumskill = false;
		// Every flag is reset because cancel re-runs Initialize; flags left from toggles or an
		// earlier pair would otherwise survive.
		for (int i = 0; i < 12; i++)
		{
			this.checkChange[i] = false;
		}
		if (this.baseMemoria != null && this.matMemoria != null)
		{
			m_unit_character baseUnitData = this.baseMemoria.getUnitData();
			m_unit_character matUnitData = this.matMemoria.getUnitData();
			// Only these temporaries get the swapped rarity below, so the inheritance lookup sees
			// the rarity each side would have after a grade swap.
			u_character baseTemp = this.baseMemoria.Clone();
			u_character matTemp = this.matMemoria.Clone();
			// The order matches CompareList 0-8, so index j pairs with checkChange[j] and seal j.
			int[] baseParams = new int[]
			{
				baseUnitData.Grade,
				this.baseMemoria.Exp,
				this.baseMemoria.OverFusionNum,
				this.baseMemoria.PlusOverLimit,
				this.baseMemoria.PlusHp,
				this.baseMemoria.PlusStr,
				this.baseMemoria.PlusInt,
				this.baseMemoria.PlusAgi,
				this.baseMemoria.PlusLuk
			};
			int[] matParams = new int[]
			{
				matUnitData.Grade,
				this.matMemoria.Exp,
				this.matMemoria.OverFusionNum,
				this.matMemoria.PlusOverLimit,
				this.matMemoria.PlusHp,
				this.matMemoria.PlusStr,
				this.matMemoria.PlusInt,
				this.matMemoria.PlusAgi,
				this.matMemoria.PlusLuk
			};
			// A slot is flagged only when the material value is strictly greater. For example,
			// base PlusHp 20 against material 35 flags slot 4 and shows down/up seals; 35 against
			// 20 hides them.
			for (int j = 0; j < 9; j++)
			{
				// When both grades are 5 they tie, so unit Rare decides instead: material Rare 7
				// over base 6 flags grade, while an equal or lower Rare flags nothing.
				if (j == 0 && matParams[j] == 5 && baseParams[j] == 5)
				{
					if (matUnitData.Rare > baseUnitData.Rare)
					{
						this.baseSealSet[j].gameObject.SetActive(true);
						this.matSealSet[j].gameObject.SetActive(true);
						this.baseSealSet[j].spriteName = SealSet.DownSealName;
						this.matSealSet[j].spriteName = SealSet.UpSealName;
						this.checkChange[j] = true;
					}
				}
				else if (matParams[j] > baseParams[j])
				{
					this.baseSealSet[j].gameObject.SetActive(true);
					this.matSealSet[j].gameObject.SetActive(true);
					this.baseSealSet[j].spriteName = SealSet.DownSealName;
					this.matSealSet[j].spriteName = SealSet.UpSealName;
					this.checkChange[j] = true;
				}
				else
				{
					this.baseSealSet[j].gameObject.SetActive(false);
					this.matSealSet[j].gameObject.SetActive(false);
				}
			}
			if (this.checkChange[0])
			{
				baseTemp.Rare = this.matMemoria.Rare;
				matTemp.Rare = this.baseMemoria.Rare;
			}
			Utility.Log(string.Format("BaseTemp Cid:{0} Rare:{1}", baseTemp.Cid, baseTemp.Rare));
			Utility.Log(string.Format("MatTemp Cid:{0} Rare:{1}", matTemp.Cid, matTemp.Rare));
			Utility.Log(string.Format("BaseMemoria Skill:{0}", this.baseMemoria.SkillID));
			Utility.Log(string.Format("MatMemoria Skill:{0}", this.matMemoria.SkillID));
			// Either result may be null, and every use below checks for that before calling into
			// it.
			m_premium_inheritance baseInheritance = m_premium_inheritance.getInheritanceData(baseTemp.Cid, baseTemp.Rare);
			m_premium_inheritance matInheritance = m_premium_inheritance.getInheritanceData(matTemp.Cid, matTemp.Rare);
			// The base has no known job skill but the material does. The move is forced when the
			// base's inheritance data accepts the material's skill.
			if (!MasterData.UnitJobSkillData.ContainsKey(this.baseMemoria.SkillID) && MasterData.UnitJobSkillData.ContainsKey(this.matMemoria.SkillID))
			{
				Utility.Log(string.Format("Checker 1", new object[0]));
				if (baseInheritance != null && baseInheritance.isPossibleInheritance(this.matMemoria.SkillID))
				{
					Utility.Log(string.Format("Checker 2", new object[0]));
					this.compJobskill = true;
					this.checkChange[9] = true;
				}
			}
			bool jsChangeActive = false;
			// When both skills are known and each side's data accepts both skills, a swap of
			// different kinds is optional and enables the change button. When only the cross pair
			// is accepted and the kinds differ, the swap is forced instead.
			if (baseInheritance != null && matInheritance != null && MasterData.UnitJobSkillData.ContainsKey(this.baseMemoria.SkillID) && MasterData.UnitJobSkillData.ContainsKey(this.matMemoria.SkillID))
			{
				Utility.Log(string.Format("Checker 3", new object[0]));
				if (baseInheritance.isPossibleInheritance(this.baseMemoria.SkillID) && baseInheritance.isPossibleInheritance(this.matMemoria.SkillID) && matInheritance.isPossibleInheritance(this.baseMemoria.SkillID) && matInheritance.isPossibleInheritance(this.matMemoria.SkillID))
				{
					Utility.Log(string.Format("Checker 4", new object[0]));
					if (!m_unit_job_skill.isSameKind(this.baseMemoria.SkillID, this.matMemoria.SkillID))
					{
						Utility.Log(string.Format("Checker 5", new object[0]));
						jsChangeActive = true;
					}
				}
				else if (baseInheritance.isPossibleInheritance(this.matMemoria.SkillID) && matInheritance.isPossibleInheritance(this.baseMemoria.SkillID))
				{
					Utility.Log(string.Format("Checker 6", new object[0]));
					if (!m_unit_job_skill.isSameKind(this.baseMemoria.SkillID, this.matMemoria.SkillID))
					{
						Utility.Log(string.Format("Checker 7", new object[0]));
						this.compJobskill = true;
						this.checkChange[9] = true;
					}
				}
			}
			// This call must come after the checks above, because the seals and button sprite
			// follow checkChange[9] as it stands now.
			this.updateJobskill();
			this.jsChangeButton.SetActive(jsChangeActive);
			// The premium-skill swap is forced when only the material has a known premium skill.
			// It is optional, by the button below, when both have known but different ones; the
			// two cases cannot both hold.
			if (!MasterData.UnitPremiumSkill.ContainsKey(this.baseMemoria.PremiumSkillID) && MasterData.UnitPremiumSkill.ContainsKey(this.matMemoria.PremiumSkillID))
			{
				this.compPremiumskill = true;
				this.checkChange[10] = true;
			}
			this.updatePremiumskill();
			bool psChangeActive = false;
			if (MasterData.UnitPremiumSkill.ContainsKey(this.baseMemoria.PremiumSkillID) && MasterData.UnitPremiumSkill.ContainsKey(this.matMemoria.PremiumSkillID) && this.baseMemoria.PremiumSkillID != this.matMemoria.PremiumSkillID)
			{
				psChangeActive = true;
			}
			this.psChangeButton.SetActive(psChangeActive);
			if (baseInheritance != null)
			{
				// Each job skill in the base's inheritance set is checked by kind. The first kind
				// where the material's stored level beats the base's flags slot 11 and stops the
				// scan. The level buttons appear whenever base inheritance data exists.
				for (int k = 0; k < baseInheritance.SkillSet.Count; k++)
				{
					int skillID = baseInheritance.SkillSet[k].SkillID;
					if (MasterData.UnitJobSkillData.ContainsKey(skillID))
					{
						int skillKind = MasterData.UnitJobSkillData[skillID].SkillKind;
						int baseJobSkillLv = MenuCommon.UserUnit.getJobSkillLv(this.baseMemoria.Id, skillKind, false, false);
						int matJobSkillLv = MenuCommon.UserUnit.getJobSkillLv(this.matMemoria.Id, skillKind, false, false);
						if (baseJobSkillLv < matJobSkillLv)
						{
							this.checkChange[11] = true;
							break;
						}
					}
				}
				this.baseJobSkillLvButton.SetActive(true);
				this.matJobSkillLvButton.SetActive(true);
			}
			else
			{
				this.baseJobSkillLvButton.SetActive(false);
				this.matJobSkillLvButton.SetActive(false);
			}
		}
		else
		{
			this.baseSeal.hideAll();
			this.matSeal.hideAll();
			this.jsChangeButton.SetActive(false);
			this.psChangeButton.SetActive(false);
			this.baseJobSkillLvButton.SetActive(false);
			this.matJobSkillLvButton.SetActive(false);
		}
		// Index l maps to slots 0-2. Compare mode shows arrows without animation, and
		// updateConfirm later plays them.
		TransArrowSet[] arrows = new TransArrowSet[]
		{
			this.gradeArrow,
			this.expArrow,
			this.ofArrow
		};
		for (int l = 0; l < 3; l++)
		{
			if (this.checkChange[l])
			{
				arrows[l].gameObject.SetActive(true);
				arrows[l].stopAnimation();
			}
			else
			{
				arrows[l].gameObject.SetActive(false);
			}
		}
		// One arrow covers all six plus slots, 3-8.
		if (this.isPlusChange())
		{
			this.plusArrow.gameObject.SetActive(true);
			this.plusArrow.stopAnimation();
		}
		else
		{
			this.plusArrow.gameObject.SetActive(false);
		}
		if (this.compJobskill)
		{
			this.jsArrow.gameObject.SetActive(true);
			this.jsArrow.stopAnimation();
		}
		else
		{
			this.jsArrow.gameObject.SetActive(false);
		}
		if (this.compPremiumskill)
		{
			this.psArrow.gameObject.SetActive(true);
			this.psArrow.stopAnimation();
		}
		else
		{
			this.psArrow.gameObject.SetActive(false);
		}
		if (this.checkChange[11])
		{
			this.jslvArrow.gameObject.SetActive(true);
			this.jslvArrow.stopAnimation();
		}
		else
		{
			this.jslvArrow.gameObject.SetActive(false);
		}
		this.confirmButton.SetActive(true);
		this.execButton.SetActive(false);
		this.cancelButton.SetActive(false);
		// Confirm stays disabled until at least one slot, slot 11 included, is flagged.
		this.updateConfirmButton();
	}

	/// <summary>
	/// Keeps both job-skill seals and the change-button sprite in step with checkChange[9]. It is
	/// called after Initialize's checks and after each toggle.
	/// </summary>
	private void updateJobskill()
	{
		if (this.checkChange[9])
		{
			this.baseSeal.jobSkill.gameObject.SetActive(true);
			this.matSeal.jobSkill.gameObject.SetActive(true);
			this.baseSeal.jobSkill.spriteName = SealSet.DownSealName;
			this.matSeal.jobSkill.spriteName = SealSet.UpSealName;
			this.jsChangeButtonSpr.spriteName = TransParamMain.ChangeButtonName;
		}
		else
		{
			this.baseSeal.jobSkill.gameObject.SetActive(false);
			this.matSeal.jobSkill.gameObject.SetActive(false);
			this.jsChangeButtonSpr.spriteName = TransParamMain.NoChangeButtonName;
		}
	}

	private void updatePremiumskill()
	{
		if (this.checkChange[10])
		{
			this.baseSeal.premiumSkill.gameObject.SetActive(true);
			this.matSeal.premiumSkill.gameObject.SetActive(true);
			this.baseSeal.premiumSkill.spriteName = SealSet.DownSealName;
			this.matSeal.premiumSkill.spriteName = SealSet.UpSealName;
			this.psChangeButtonSpr.spriteName = TransParamMain.ChangeButtonName;
		}
		else
		{
			this.baseSeal.premiumSkill.gameObject.SetActive(false);
			this.matSeal.premiumSkill.gameObject.SetActive(false);
			this.psChangeButtonSpr.spriteName = TransParamMain.NoChangeButtonName;
		}
	}

	/// <summary>
	/// Scans all 12 slots, so a job-skill level difference alone is enough to allow confirming.
	/// </summary>
	private bool isSomeChange()
	{
		for (int i = 0; i < 12; i++)
		{
			if (this.checkChange[i])
			{
				return true;
			}
		}
		return false;
	}

	private bool isPlusChange()
	{
		// Slots 3-8, PlusLimit through PlusLuk, share the single plus arrow.
		return this.checkChange[3] || this.checkChange[4] || this.checkChange[5] || this.checkChange[6] || this.checkChange[7] || this.checkChange[8];
	}

	private void selectBase()
	{
		// The flag is set before switching to the item list. selectMove opens the other category
		// and leaves the flag false.
		Menu_TransParam.isBaseChange = true;
		SoundDrv.PlaySe("se1001", 1f, 0f, 0f, null);
		MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.TransParamBaseCharacter), false, true, false, false);
	}

	private void selectMove()
	{
		SoundDrv.PlaySe("se1001", 1f, 0f, 0f, null);
		MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.TransParamMoveCharacter), false, true, false, false);
	}

	/// <summary>
	/// The toggle works only when the swap is optional, so a forced swap can never be switched off.
	/// Turning it off can disable confirm if no other slot is flagged.
	/// </summary>
	private void selectJobskillChange()
	{
		if (!this.compJobskill)
		{
			SoundDrv.PlaySe("se1001", 1f, 0f, 0f, null);
			this.checkChange[9] = !this.checkChange[9];
			this.updateJobskill();
			this.updateConfirmButton();
		}
	}

	private void selectPremiumskillChange()
	{
		if (!this.compPremiumskill)
		{
			SoundDrv.PlaySe("se1001", 1f, 0f, 0f, null);
			this.checkChange[10] = !this.checkChange[10];
			this.updatePremiumskill();
			this.updateConfirmButton();
		}
	}

	private void updateConfirmButton()
	{
		// The collider and the button's look are both driven from the same flag, so they cannot
		// disagree.
		bool flag = this.isSomeChange();
		this.confirmButtonCollider.enabled = flag;
		this.confirmButtonMng.setEnabled(flag);
	}

	private void selectConfirmButton()
	{
		SoundDrv.PlaySe("se1001", 1f, 0f, 0f, null);
		this.updateConfirm();
	}

	/// <summary>
	/// This handler needs updateConfirm to have run, because it dereferences the confirm clones.
	/// </summary>
	private void selectExecButton()
	{
		SoundDrv.PlaySe("se1001", 1f, 0f, 0f, null);
		// The dictionaries are assigned by reference, so a later Clear in updateConfirm also
		// empties what TransParam holds.
		Menu_TransParam.TransParam.baseTransSkillLv = this.previewBaseJvLv;
		Menu_TransParam.TransParam.matTransSkillLv = this.previewMatJvLv;
		// The clone's skill id is swapped for the same kind at the previewed level when the two
		// differ. For example, a kind-3 level-2 skill previewed at 4 becomes the kind-3 level-4
		// skill. If getJobSkillFromKind returns null, the id is kept.
		if (MasterData.UnitJobSkillData.ContainsKey(this.confirmBaseMemoria.SkillID))
		{
			m_unit_job_skill baseSkill = MasterData.UnitJobSkillData[this.confirmBaseMemoria.SkillID];
			if (this.previewBaseJvLv.ContainsKey(baseSkill.SkillKind))
			{
				int baseLv = this.previewBaseJvLv[baseSkill.SkillKind];
				if (baseSkill.SkillLv != baseLv)
				{
					m_unit_job_skill newBaseSkill = m_unit_job_skill.getJobSkillFromKind(baseSkill.SkillKind, baseLv);
					if (newBaseSkill != null)
					{
						this.confirmBaseMemoria.SkillID = newBaseSkill.Id;
					}
				}
			}
		}
		if (MasterData.UnitJobSkillData.ContainsKey(this.confirmMatMemoria.SkillID))
		{
			m_unit_job_skill matSkill = MasterData.UnitJobSkillData[this.confirmMatMemoria.SkillID];
			if (this.previewMatJvLv.ContainsKey(matSkill.SkillKind))
			{
				int matLv = this.previewMatJvLv[matSkill.SkillKind];
				if (matSkill.SkillLv != matLv)
				{
					m_unit_job_skill newMatSkill = m_unit_job_skill.getJobSkillFromKind(matSkill.SkillKind, matLv);
					if (newMatSkill != null)
					{
						this.confirmMatMemoria.SkillID = newMatSkill.Id;
					}
				}
			}
		}
		MainMenuScript.changeBodyMenu("Menu_TransParam", Menu_TransParam.TransParamObj, "gotoMaterialCheck", null, false, true, false, false);
	}

	private void selectCancelButton()
	{
		SoundDrv.PlaySe("se1001", 1f, 0f, 0f, null);
		// Returns to compare mode with all flags recomputed from the original pair, so optional
		// toggles made before are lost.
		this.Initialize(this.baseMemoria, this.matMemoria);
	}

	/// <summary>
	/// Both stored characters must be non-null here, since getUnitData is called on each at once.
	/// </summary>
	private void updateConfirm()
	{
		this.transParamMode = TransParamMain.TransParamMode.Confirm;
		this.baseWindow.SetActive(false);
		this.matWindow.SetActive(false);
		m_unit_character baseUnitData = this.baseMemoria.getUnitData();
		m_unit_character matUnitData = this.matMemoria.getUnitData();
		// Only the clones are edited below, so baseMemoria and matMemoria stay the source of the
		// swapped values.
		this.confirmBaseMemoria = this.baseMemoria.Clone();
		this.confirmMatMemoria = this.matMemoria.Clone();
		this.confirmBaseMemoria.Id = "-9999";
		this.confirmBaseMemoria.Uid = 0u;
		this.confirmBaseMemoria.isTransParamBase = true;
		this.confirmMatMemoria.Id = "-9999";
		this.confirmMatMemoria.Uid = 0u;
		this.confirmMatMemoria.isTransParamMat = true;
		// The maps are emptied first because Add throws on a duplicate key when confirm runs a
		// second time.
		this.previewBaseJvLv.Clear();
		this.previewMatJvLv.Clear();
		// Slot 11 is left out of this loop and handled afterwards. Each case reads from the
		// originals, so base and material really swap rather than both ending with one value.
		for (int i = 0; i < 11; i++)
		{
			if (this.checkChange[i])
			{
				switch ((TransParamMain.CompareList)i)
				{
				case TransParamMain.CompareList.Grade:
					this.confirmBaseMemoria.Rare = this.matMemoria.Rare;
					this.confirmMatMemoria.Rare = this.baseMemoria.Rare;
					break;
				case TransParamMain.CompareList.Exp:
					this.confirmBaseMemoria.Exp = this.matMemoria.Exp;
					this.confirmMatMemoria.Exp = this.baseMemoria.Exp;
					break;
				// Leader skill id and level move together with the over-fusion count.
				case TransParamMain.CompareList.OverFusion:
					this.confirmBaseMemoria.OverFusionNum = this.matMemoria.OverFusionNum;
					this.confirmMatMemoria.OverFusionNum = this.baseMemoria.OverFusionNum;
					this.confirmBaseMemoria.LeaderSkillId = this.matMemoria.LeaderSkillId;
					this.confirmMatMemoria.LeaderSkillId = this.baseMemoria.LeaderSkillId;
					this.confirmBaseMemoria.LeaderSkillLv = this.matMemoria.LeaderSkillLv;
					this.confirmMatMemoria.LeaderSkillLv = this.baseMemoria.LeaderSkillLv;
					break;
				case TransParamMain.CompareList.PlusLimit:
					this.confirmBaseMemoria.PlusOverLimit = this.matMemoria.PlusOverLimit;
					this.confirmMatMemoria.PlusOverLimit = this.baseMemoria.PlusOverLimit;
					break;
				case TransParamMain.CompareList.PlusHP:
					this.confirmBaseMemoria.PlusHp = this.matMemoria.PlusHp;
					this.confirmMatMemoria.PlusHp = this.baseMemoria.PlusHp;
					break;
				case TransParamMain.CompareList.PlusStr:
					this.confirmBaseMemoria.PlusStr = this.matMemoria.PlusStr;
					this.confirmMatMemoria.PlusStr = this.baseMemoria.PlusStr;
					break;
				case TransParamMain.CompareList.PlusInt:
					this.confirmBaseMemoria.PlusInt = this.matMemoria.PlusInt;
					this.confirmMatMemoria.PlusInt = this.baseMemoria.PlusInt;
					break;
				case TransParamMain.CompareList.PlusAgi:
					this.confirmBaseMemoria.PlusAgi = this.matMemoria.PlusAgi;
					this.confirmMatMemoria.PlusAgi = this.baseMemoria.PlusAgi;
					break;
				case TransParamMain.CompareList.PlusLuk:
					this.confirmBaseMemoria.PlusLuk = this.matMemoria.PlusLuk;
					this.confirmMatMemoria.PlusLuk = this.baseMemoria.PlusLuk;
					break;
				case TransParamMain.CompareList.JobSkill:
					this.confirmBaseMemoria.SkillID = this.matMemoria.SkillID;
					this.confirmMatMemoria.SkillID = this.baseMemoria.SkillID;
					break;
				case TransParamMain.CompareList.PremiumSkill:
					this.confirmBaseMemoria.PremiumSkillID = this.matMemoria.PremiumSkillID;
					this.confirmMatMemoria.PremiumSkillID = this.baseMemoria.PremiumSkillID;
					break;
				}
				// The seals flip to base up and material down, the reverse of compare mode, to
				// show the result after the swap.
				this.baseSealSet[i].spriteName = SealSet.UpSealName;
				this.matSealSet[i].spriteName = SealSet.DownSealName;
			}
		}
		// For slot 11, skill ids swap only when both skills are the same kind and the base's level
		// is lower. Otherwise the level change lives only in the preview maps.
		if (this.checkChange[11])
		{
			bool swapSkill = false;
			if (m_unit_job_skill.isSameKind(this.baseMemoria.SkillID, this.matMemoria.SkillID))
			{
				m_unit_job_skill baseSkill = MasterData.UnitJobSkillData[this.baseMemoria.SkillID];
				m_unit_job_skill matSkill = MasterData.UnitJobSkillData[this.matMemoria.SkillID];
				if (baseSkill.SkillLv < matSkill.SkillLv)
				{
					swapSkill = true;
				}
			}
			if (swapSkill)
			{
				this.confirmBaseMemoria.SkillID = this.matMemoria.SkillID;
				this.confirmMatMemoria.SkillID = this.baseMemoria.SkillID;
			}
		}
		// The inheritance set uses the pre-swap rarities and merges both sides when each side
		// has a set. Each skill kind must appear only once, because Dictionary.Add throws on a
		// duplicate key.
		m_premium_inheritance baseInheritance = m_premium_inheritance.getInheritanceData(baseUnitData.Cid, baseUnitData.Rare);
		m_premium_inheritance matInheritance = m_premium_inheritance.getInheritanceData(matUnitData.Cid, matUnitData.Rare);
		m_premium_inheritance inheritance;
		if (baseInheritance == null || matInheritance == null)
		{
			inheritance = baseInheritance;
		}
		else
		{
			inheritance = m_premium_inheritance.Merge(baseInheritance, matInheritance);
		}
		if (inheritance != null)
		{
			for (int j = 0; j < inheritance.SkillSet.Count; j++)
			{
				int skillID = inheritance.SkillSet[j].SkillID;
				if (MasterData.UnitJobSkillData.ContainsKey(skillID))
				{
					int skillKind = MasterData.UnitJobSkillData[skillID].SkillKind;
					int baseJobSkillLv = MenuCommon.UserUnit.getJobSkillLv(this.baseMemoria.Id, skillKind, false, false);
					int matJobSkillLv = MenuCommon.UserUnit.getJobSkillLv(this.matMemoria.Id, skillKind, false, false);
					// Levels only rise on the base. For example, base 3 and material 5 give base
					// preview 5 and material preview 3; equal levels stay as they are.
					this.previewBaseJvLv.Add(skillKind, Math.Max(baseJobSkillLv, matJobSkillLv));
					this.previewMatJvLv.Add(skillKind, Math.Min(baseJobSkillLv, matJobSkillLv));
				}
			}
		}
		// Unit data is read after the swaps, so the level is recomputed from the possibly swapped
		// exp against that data's exp table and limit.
		m_unit_character confirmBaseUnitData = this.confirmBaseMemoria.getUnitData();
		m_unit_character confirmMatUnitData = this.confirmMatMemoria.getUnitData();
		this.confirmBaseMemoria.Lv = MenuCommon.calcLv(confirmBaseUnitData.ExpId, this.confirmBaseMemoria.Exp, confirmBaseUnitData.LimitLv);
		this.confirmMatMemoria.Lv = MenuCommon.calcLv(confirmMatUnitData.ExpId, this.confirmMatMemoria.Exp, confirmMatUnitData.LimitLv);
		TransArrowSet[] arrows = new TransArrowSet[]
		{
			this.gradeArrow,
			this.expArrow,
			this.ofArrow
		};
		for (int k = 0; k < 3; k++)
		{
			if (this.checkChange[k])
			{
				arrows[k].gameObject.SetActive(true);
				arrows[k].playAnimation();
			}
			else
			{
				arrows[k].gameObject.SetActive(false);
			}
		}
		if (this.isPlusChange())
		{
			this.plusArrow.gameObject.SetActive(true);
			this.plusArrow.playAnimation();
		}
		else
		{
			this.plusArrow.gameObject.SetActive(false);
		}
		// The skill arrows show for forced moves as well as toggled ones.
		if (this.compJobskill || this.checkChange[9])
		{
			this.jsArrow.gameObject.SetActive(true);
			this.jsArrow.playAnimation();
		}
		else
		{
			this.jsArrow.gameObject.SetActive(false);
		}
		if (this.compPremiumskill || this.checkChange[10])
		{
			this.psArrow.gameObject.SetActive(true);
			this.psArrow.playAnimation();
		}
		else
		{
			this.psArrow.gameObject.SetActive(false);
		}
		if (this.checkChange[11])
		{
			this.jslvArrow.gameObject.SetActive(true);
			this.jslvArrow.playAnimation();
		}
		else
		{
			this.jslvArrow.gameObject.SetActive(false);
		}
		// The change buttons are hidden so no flag can change while confirming. The level buttons
		// are shown even without inheritance data, in which case checkChangeJobSkill does nothing.
		this.jsChangeButton.SetActive(false);
		this.psChangeButton.SetActive(false);
		this.baseJobSkillLvButton.SetActive(true);
		this.matJobSkillLvButton.SetActive(true);
		this.confirmBaseMemoria.Frog = MenuCommon.UserPoint.Frog;
		this.confirmMatMemoria.Frog = MenuCommon.UserPoint.Frog;
		this.confirmBaseMemoria.updateStatus(false);
		this.confirmMatMemoria.updateStatus(false);
		this.baseSet.setMemoria(this.confirmBaseMemoria);
		this.matSet.setMemoria(this.confirmMatMemoria);
		this.confirmButton.SetActive(false);
		this.execButton.SetActive(true);
		this.cancelButton.SetActive(true);
		// The previews and the two skill-swap flags are passed to the menu, which uses them for
		// the later steps.
		this.transParamMenu.setPreviewData(this.confirmBaseMemoria, this.confirmMatMemoria, this.checkChange[9], this.checkChange[10]);
	}

	/// <summary>
	/// Does nothing, not even the sound, when the base has no inheritance data. When both sides
	/// have data, the window lists kinds from the merged set.
	/// </summary>
	private void checkChangeJobSkill()
	{
		m_premium_inheritance baseInheritance = m_premium_inheritance.getInheritanceData(this.baseMemoria.Cid, this.baseMemoria.Rare);
		m_premium_inheritance matInheritance = m_premium_inheritance.getInheritanceData(this.matMemoria.Cid, this.matMemoria.Rare);
		if (baseInheritance != null)
		{
			SoundDrv.PlaySe("se1001", 1f, 0f, 0f, null);
			u_character baseChara;
			u_character matChara;
			Dictionary<int, int> baseLvSet;
			Dictionary<int, int> matLvSet;
			// Compare mode shows the stored per-character levels. Confirm mode shows the clones
			// and the preview maps. Either choice is also written to the static TransParam.
			if (this.transParamMode == TransParamMain.TransParamMode.Compare)
			{
				baseChara = this.baseMemoria;
				matChara = this.matMemoria;
				baseLvSet = MenuCommon.UserUnit.getJobSkillLvSet(this.baseMemoria.Id);
				matLvSet = MenuCommon.UserUnit.getJobSkillLvSet(this.matMemoria.Id);
			}
			else
			{
				baseChara = this.confirmBaseMemoria;
				matChara = this.confirmMatMemoria;
				baseLvSet = this.previewBaseJvLv;
				matLvSet = this.previewMatJvLv;
			}
			Menu_TransParam.TransParam.baseTransSkillLv = baseLvSet;
			Menu_TransParam.TransParam.matTransSkillLv = matLvSet;
			m_unit_character unitData = baseChara.getUnitData();
			Dictionary<int, JobSkillTransCheckWindow.JsLvTransSet> transSets = new Dictionary<int, JobSkillTransCheckWindow.JsLvTransSet>();
			m_premium_inheritance inheritance;
			if (matInheritance == null)
			{
				inheritance = baseInheritance;
			}
			else
			{
				inheritance = m_premium_inheritance.Merge(baseInheritance, matInheritance);
			}
			for (int i = 0; i < inheritance.SkillSet.Count; i++)
			{
				int skillID = inheritance.SkillSet[i].SkillID;
				if (MasterData.UnitJobSkillData.ContainsKey(skillID))
				{
					int skillKind = MasterData.UnitJobSkillData[skillID].SkillKind;
					// A kind missing from a level map counts as level 1.
					int baseLv = (!baseLvSet.ContainsKey(skillKind)) ? 1 : baseLvSet[skillKind];
					int moveLv = (!matLvSet.ContainsKey(skillKind)) ? 1 : matLvSet[skillKind];
					bool skipColor = false;
					// In confirm mode a kind is marked skipColor when its previewed base level
					// does not exceed the base's current stored level. For example, current 4 with
					// preview 4 is skipped, while preview 5 is not.
					if (this.transParamMode == TransParamMain.TransParamMode.Confirm)
					{
						Dictionary<int, int> jobSkillLvSet = MenuCommon.UserUnit.getJobSkillLvSet(this.baseMemoria.Id);
						int currentLv = (!jobSkillLvSet.ContainsKey(skillKind)) ? 1 : jobSkillLvSet[skillKind];
						if (baseLv <= currentLv)
						{
							skipColor = true;
						}
					}
					transSets.Add(skillKind, new JobSkillTransCheckWindow.JsLvTransSet
					{
						baseLv = baseLv,
						moveLv = moveLv,
						skipColor = skipColor
					});
				}
			}
			// The last argument is true when the base's Cid equals either of two Define constants.
			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().jsTransCheckWindow.Initialize(transSets, this.transParamMode == TransParamMain.TransParamMode.Confirm, this.baseMemoria.Cid == Define.CID_GILGAMESH || this.baseMemoria.Cid == Define.CID_PICTLO_DEER);
		}
	}
}
