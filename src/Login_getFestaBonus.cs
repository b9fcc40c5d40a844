using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Claims the festival gem bonus; a bonus above 0 is shown by Menu_FestaBonusScript when the menu
/// next picks its priority screen.
/// </summary>
public class Login_getFestaBonus : API_ActionBase
{
	static string LOGINBONUS_GET_FESTA { get { return DefineURL.ServerURL + "login_bonus/get_festa"; } }

	public void startGetFestaBonus()
	{
		gameObject.AddComponent<API_Access>().StartAccess(LOGINBONUS_GET_FESTA, null, setSuccess, setFailure);
	}

	void setSuccess(Dictionary<string, object> ret_data)
	{
		Menu_FestaBonusScript.GemNum = ret_data.ContainsKey("festa_gem") ? Convert.ToInt32(ret_data["festa_gem"]) : 0;
		MenuCommon.DispFestaBonus = Menu_FestaBonusScript.GemNum > 0;
		if (ret_data.ContainsKey("gem"))
		{
			MenuCommon.UserPoint.Gem = Convert.ToInt32(ret_data["gem"]);
			MainMenuScript.MenuUINumUpdate = true;
		}
		Destroy(gameObject);
	}

	// No festival bonus today (or no answer): nothing to show.
	void setFailure(Dictionary<string, object> ret_data)
	{
		MenuCommon.DispFestaBonus = false;
		Destroy(gameObject);
	}
}
