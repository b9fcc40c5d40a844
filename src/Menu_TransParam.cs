using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Parameter transfer between two memoria: the compare screen (TransParamMain), then the
/// material and gil check (TransParamConfirm), then the transfer request. The chosen memoria and
/// the previewed job skill levels are kept in statics between the screens.
/// </summary>
public class Menu_TransParam : BodyMenuBase
{
	/// <summary>Job skill levels by kind shown for the base and the material while transferring.</summary>
	public class TransParamLv
	{
		public Dictionary<int, int> baseTransSkillLv = new Dictionary<int, int>();
		public Dictionary<int, int> matTransSkillLv = new Dictionary<int, int>();
	}

	public static GameObject TransParamObj;
	public static u_character baseMemoria;
	public static u_character matMemoria;
	/// <summary>True while the base memoria is being chosen again from the compare screen.</summary>
	public static bool isBaseChange;
	/// <summary>The trade prism spent by the transfer.</summary>
	public static u_item matItem;
	public static TransParamLv TransParam = new TransParamLv();

	public TransParamMain transParamMain;
	public TransParamConfirm transParamConfirm;

	private u_character previewBase;
	private u_character previewMat;
	private bool isJobSkillChange;
	private bool isPremiumSkillChange;

	void Awake()
	{
		TransParamObj = gameObject;
		transParamMain.transParamMenu = this;
		transParamConfirm.transParamMenu = this;
	}

	public override GameObject Initialize()
	{
		return gameObject;
	}

	private void setTransParamUI()
	{
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		MainMenuScript.setSubCategoryName("メモリア能力交換", false);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[55]);
	}

	/// <summary>The compare screen of baseMemoria and matMemoria.</summary>
	private void initTransParamMain()
	{
		setTransParamUI();
		TransParam = new TransParamLv();
		transParamConfirm.gameObject.SetActive(false);
		transParamMain.gameObject.SetActive(true);
		transParamMain.Initialize(baseMemoria, matMemoria);
	}

	/// <summary>Previews of both memoria after the transfer and the chosen optional skill moves.</summary>
	public void setPreviewData(u_character base_after, u_character mat_after, bool js_change, bool ps_change)
	{
		previewBase = base_after;
		previewMat = mat_after;
		isJobSkillChange = js_change;
		isPremiumSkillChange = ps_change;
	}

	/// <summary>The material and gil check of the previewed transfer.</summary>
	private void gotoMaterialCheck()
	{
		setTransParamUI();
		transParamMain.gameObject.SetActive(false);
		transParamConfirm.gameObject.SetActive(true);
		transParamConfirm.Initialize(previewBase, previewMat);
	}

	/// <summary>Sends the transfer; on success the previews become the owned memoria.</summary>
	public void startTransParam()
	{
		GameObject obj = new GameObject("character_transparam_apiobj");
		Character_transparam api = obj.AddComponent<Character_transparam>();
		api.startTrans(baseMemoria, matMemoria, previewBase, previewMat, matItem, isJobSkillChange, isPremiumSkillChange, TransParam);
	}

	/// <summary>Back to the party top once the transfer is done.</summary>
	public static void finishTransParam()
	{
		baseMemoria = null;
		matMemoria = null;
		matItem = null;
		MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setPartyTopMenu", null, true, true, false, false);
	}
}
