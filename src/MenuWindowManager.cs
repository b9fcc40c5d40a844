using UnityEngine;

/// <summary>
/// Holds the main menu's shared windows, masks and effect objects (MainMenuScript.windowManager).
/// </summary>
public class MenuWindowManager : MonoBehaviour
{
	public GameObject webView;
	public GameObject closeWebView;
	public GameObject supportCenter;
	public GameObject tapDetailObject;
	public GameObject itemDetail;
	public GameObject itemDetailOverlay;
	public GameObject sortWindow;
	public GameObject mysticDetail;
	public GameObject leaderSetting;
	public GameObject menuInputMask;
	public GameObject menuInputMaskAlpha;
	public GameObject menuInputMaskAlphaOriginal;
	public GameObject illustPreviewMask;
	public GameObject plateTapAnimationTemplate;

	// 合成演出
	public GameObject FusionEffect;
	public GameObject ExFusionEffect;
	public GameObject OverFusionEffect;
	public GameObject PlusFusionEffect;
	public GameObject PlusFusionOverLimitEffect;
	public GameObject SkillFusionEffect;
	public GameObject PremiumSkillFusionEffect;
	public GameObject AlchemyEffect;
	public GameObject SpAlchemyEffect;

	/// <summary>
	/// True while one of the detail, sort, mystic or leader windows is open.
	/// </summary>
	public bool isDisplayAnyWindow()
	{
		return itemDetail.activeSelf || itemDetailOverlay.activeSelf || sortWindow.activeSelf || mysticDetail.activeSelf || leaderSetting.activeSelf;
	}

	public void closeAllEffect()
	{
		FusionEffect.SetActive(false);
		ExFusionEffect.SetActive(false);
		OverFusionEffect.SetActive(false);
		PlusFusionEffect.SetActive(false);
		PlusFusionOverLimitEffect.SetActive(false);
		SkillFusionEffect.SetActive(false);
		PremiumSkillFusionEffect.SetActive(false);
		AlchemyEffect.SetActive(false);
		SpAlchemyEffect.SetActive(false);
	}

	/// <summary>
	/// The state a new menu starts in: every window, effect and web-view button hidden.
	/// </summary>
	public void closeAll()
	{
		closeWebView.SetActive(false);
		supportCenter.SetActive(false);
		tapDetailObject.SetActive(false);
		itemDetail.SetActive(false);
		itemDetailOverlay.SetActive(false);
		sortWindow.SetActive(false);
		mysticDetail.SetActive(false);
		leaderSetting.SetActive(false);
		illustPreviewMask.SetActive(false);
		plateTapAnimationTemplate.SetActive(false);
		closeAllEffect();
	}
}
