using UnityEngine;

/// <summary>
/// Fusion/alchemy result screen (root of the Menu_Fusion overlay). The party screen fills the statics before the request: the kind
/// of result, the result's master id and kind, and the values shown as "before".
/// </summary>
public class FAResult_Script : MonoBehaviour
{
	public enum FAResultType
	{
		None,
		Fusion,
		ExFusion,
		Alchemy,
		AlchemySp,
		SkillFusion,
		OverFusion,
		PremiumSkillFusion,
		PlusFusion,
		PlusFusionOverLimit,
	}

	public static FAResultType ResultType = FAResultType.None;
	public static int ResultID;
	public static MasterData.SlotItemKind ResultKind = MasterData.SlotItemKind.None;
	public static int MixSkillID;
	public static int ResultBeforeExp;
	public static int ResultBeforeLv;
	public static int ResultBeforeHP;
	public static int ResultBeforeStr;
	public static int ResultBeforeInt;
	public static int ResultBeforeAgi;
	public static int ResultBeforeLuk;
	public static int ResultBeforeDef;
	public static int ResultBeforeMdef;
	public static int ResultBeforeCharge;

	private bool isOKPushed = false;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			pushOKButton();
		}
	}

	/// <summary>OK: the overlay fades away and the party top comes back.</summary>
	private void pushOKButton()
	{
		// Guards against a repeated OK from the button and Escape.
		if (!isOKPushed)
		{
			isOKPushed = true;
			SoundDrv.PlaySe("se1001");
			DeployMenuScript.DeployMenuScriptObject.clearAllDeployMenuObject(gameObject, "waitOKFade");
		}
	}

	private void waitOKFade()
	{
		Menu_PartyScript.MatInitFlag = false;
		MainMenuScript.mainMenuScript.windowManager.closeAllEffect();
		MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setPartyTopMenu", null, true, true, false, false);
	}
}
