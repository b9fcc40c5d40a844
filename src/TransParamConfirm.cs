/*
 * Fills a confirmation panel for trading parameters between two characters, showing each side's
 * name, grade sprite and portrait icon. It then picks a held, non-favorite item that passes
 * isTransParamMaterial and stores it in the static Menu_TransParam.matItem. The gil cost comes
 * from master data. If gil is short or no item was found, an error label appears and the start
 * button is disabled. Confirming opens a yes/no window tied to execTransParam, which closes the
 * window and calls transParamMenu.startTransParam. Initialize must run first, because the select
 * handlers use the characters it stores.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransParamConfirm : MonoBehaviour
{
	public Menu_TransParam transParamMenu;

	public UILabel baseName;

	public UISprite baseMemoriaIcon;

	public UISprite baseGrade;

	public UILabel matName;

	public UISprite matMemoriaIcon;

	public UISprite matGrade;

	public UILabel error;

	public ItemIcon matItemIcon;

	public UILabel gil;

	public ItemTemplateEnabledManager startButton;

	public BoxCollider startButtonCollider;

	/// <summary>
	/// Set by Initialize and reused by selectBaseAfter, so these must be assigned before any button
	/// handler runs.
	/// </summary>
	private u_character baseAfterMemoria;

	private u_character matAfterMemoria;

	public static readonly string Error_NoGil = "ギルが足りません";

	public static readonly string Error_NoMat = "素材が不足しています";

	/// <summary>
	/// Both arguments are dereferenced at once through getUnitData and getName, so neither may be
	/// null.
	/// </summary>
	public void Initialize(u_character base_after_memoria, u_character mat_after_memoria)
	{
		this.baseAfterMemoria = base_after_memoria;
		this.matAfterMemoria = mat_after_memoria;
		m_unit_character baseUnitData = this.baseAfterMemoria.getUnitData();
		m_unit_character matUnitData = this.matAfterMemoria.getUnitData();
		this.baseName.text = this.baseAfterMemoria.getName();
		this.matName.text = this.matAfterMemoria.getName();
		// Each grade sprite is shown only when getGradeIconName returns a non-empty name;
		// otherwise its object is hidden rather than left with a stale sprite.
		string baseGradeIconName = MenuCommon.getGradeIconName(this.baseAfterMemoria);
		if (!string.IsNullOrEmpty(baseGradeIconName))
		{
			this.baseGrade.gameObject.SetActive(true);
			this.baseGrade.spriteName = baseGradeIconName;
		}
		else
		{
			this.baseGrade.gameObject.SetActive(false);
		}
		string matGradeIconName = MenuCommon.getGradeIconName(this.matAfterMemoria);
		if (!string.IsNullOrEmpty(matGradeIconName))
		{
			this.matGrade.gameObject.SetActive(true);
			this.matGrade.spriteName = matGradeIconName;
		}
		else
		{
			this.matGrade.gameObject.SetActive(false);
		}
		this.baseMemoriaIcon.atlas = AssetLoader.GetCharaAtlas();
		this.baseMemoriaIcon.spriteName = MenuCommon.GetIconSprName(1, baseUnitData.Id);
		this.matMemoriaIcon.atlas = AssetLoader.GetCharaAtlas();
		this.matMemoriaIcon.spriteName = MenuCommon.GetIconSprName(1, matUnitData.Id);
		// The static is reset first so an item found by an earlier panel cannot carry over; the
		// loop keeps the first match in the dictionary's enumeration order.
		Menu_TransParam.matItem = null;
		foreach (KeyValuePair<string, u_item> pair in MenuCommon.UserItem.PossData)
		{
			if (!pair.Value.Favorite && pair.Value.isTransParamMaterial())
			{
				Menu_TransParam.matItem = pair.Value;
				break;
			}
		}
		// The icon always shows the master-data trade item id, whatever item was found; only its
		// tint, gray when none, shows availability.
		this.matItemIcon.setIcon(Define.eItemType.material, MasterData.FusionDefineData.TradePrismID, 0u);
		this.matItemIcon.itemIcon.color = ((Menu_TransParam.matItem == null) ? Color.gray : Color.white);
		this.gil.text = MasterData.FusionDefineData.TransParamGil.ToString();
		// When gil and material are both short, the gil text wins because it is tested first. For
		// example, gil 500 against a cost of 1000 with no item shows the gil error.
		if (Menu_TransParam.matItem == null || MenuCommon.UserPoint.Gil < MasterData.FusionDefineData.TransParamGil)
		{
			if (MenuCommon.UserPoint.Gil < MasterData.FusionDefineData.TransParamGil)
			{
				this.error.text = TransParamConfirm.Error_NoGil;
			}
			else if (Menu_TransParam.matItem == null)
			{
				this.error.text = TransParamConfirm.Error_NoMat;
			}
			this.error.gameObject.SetActive(true);
			this.startButton.setEnabled(false);
			this.startButtonCollider.enabled = false;
		}
		else
		{
			this.error.gameObject.SetActive(false);
			this.startButton.setEnabled(true);
			this.startButtonCollider.enabled = true;
		}
	}

	private void selectBaseAfter()
	{
		SoundDrv.PlaySe("se1001", 1f, 0f, 0f, null);
		MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setSlotEquipMenu", this.baseAfterMemoria, false, true, false, false);
	}

	private void selectMatAfter()
	{
		SoundDrv.PlaySe("se1001", 1f, 0f, 0f, null);
		MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setSlotEquipMenu", this.matAfterMemoria, false, true, false, false);
	}

	private void selectConfirmButton()
	{
		SoundDrv.PlaySe("se1001", 1f, 0f, 0f, null);
		// This object and the name execTransParam are handed to the window; execTransParam has no
		// caller in this file otherwise.
		MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[104], Vector2.zero, base.gameObject, "execTransParam", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
	}

	private void execTransParam()
	{
		SoundDrv.PlaySe("se1001", 1f, 0f, 0f, null);
		MainMenuScript.closeMenuWindow();
		this.transParamMenu.startTransParam();
	}
}
