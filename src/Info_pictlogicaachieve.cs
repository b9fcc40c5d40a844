using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Asks for picross achievements reached since the last look and shows the reply's "message" when
/// there is one.
/// </summary>
public class Info_pictlogicaachieve : API_ActionBase
{
	const string c_path = "info/pictlogica_achieve";

	private API_Access apiAccessor;

	public static string URL
	{
		get { return DefineURL.ServerURL + c_path; }
	}

	public void startCheck()
	{
		apiAccessor = this.gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(URL, null, checkSccess, checkFailure, false, true);
	}

	void checkSccess(Dictionary<string, object> ret_data)
	{
		Dictionary<string, object> returnData = ret_data.ContainsKey("returnData") ? ret_data["returnData"] as Dictionary<string, object> : null;
		if (returnData != null && returnData.ContainsKey("message"))
		{
			string message = Convert.ToString(returnData["message"]);
			if (!string.IsNullOrEmpty(message))
			{
				Utility.dispUtilityWindow(MenuCommon.WindowType.OK, message, Vector2.zero, this.gameObject, "closeWindow");
				return;
			}
		}
		GameObject.Destroy(this.gameObject);
	}

	// Nothing to show when the check fails.
	void checkFailure(Dictionary<string, object> ret_data)
	{
		GameObject.Destroy(this.gameObject);
	}

	void closeWindow()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		GameObject.Destroy(this.gameObject);
	}
}
