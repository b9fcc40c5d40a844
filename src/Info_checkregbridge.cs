using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks the server whether the account was registered on the bridge site while its page was open;
/// a registration gift updates the gems.
/// </summary>
public class Info_checkregbridge : API_ActionBase
{
	static string CHECK_REG_BRIDGE { get { return DefineURL.ServerURL + "info/check_reg_bridge"; } }

	public void startCheck()
	{
		API_Access api = gameObject.AddComponent<API_Access>();
		api.StartAccess(CHECK_REG_BRIDGE, null, checkSuccess, checkFailure, false, true);
	}

	void checkSuccess(Dictionary<string, object> ret_data)
	{
		if (ret_data.ContainsKey("gem"))
		{
			MenuCommon.UserPoint.Gem = Convert.ToInt32(ret_data["gem"]);
			MainMenuScript.MenuUINumUpdate = true;
		}
		Destroy(gameObject);
	}

	// Not registered (or no answer): nothing changes.
	void checkFailure(Dictionary<string, object> ret_data)
	{
		Destroy(gameObject);
	}
}
