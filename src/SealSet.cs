using UnityEngine;

/// <summary>
/// The seal marks beside one memoria of the parameter transfer: one per compared value, showing
/// whether that value goes up (UpSealName) or down (DownSealName).
/// </summary>
public class SealSet : MonoBehaviour
{
	public static readonly string UpSealName = "Menu_TransSeal_Up";
	public static readonly string DownSealName = "Menu_TransSeal_Down";

	public UISprite grade;
	public UISprite exp;
	public UISprite overFusion;
	public UISprite plusLimit;
	public UISprite plusHP;
	public UISprite plusStr;
	public UISprite plusInt;
	public UISprite plusAgi;
	public UISprite plusLuk;
	public UISprite jobSkill;
	public UISprite premiumSkill;

	public void hideAll()
	{
		foreach (UISprite seal in new UISprite[] { grade, exp, overFusion, plusLimit, plusHP, plusStr, plusInt, plusAgi, plusLuk, jobSkill, premiumSkill })
		{
			seal.gameObject.SetActive(false);
		}
	}
}
