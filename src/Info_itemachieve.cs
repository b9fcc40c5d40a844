using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Asks for item collection achievements reached since the last look and shows the reply's
/// "message" when there is one (Info_memoriaachieve and Info_pictlogicaachieve: the same for
/// memoria and picross). Input stays enabled meanwhile.
/// </summary>
public class Info_itemachieve : API_ActionBase
{
	private API_Access apiAccessor;

	protected virtual string path { get { return "info/item_achieve"; } }

	public void startCheck()
	{
		apiAccessor = this.gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(DefineURL.ServerURL + path, null, new DelegateSuccess(checkSuccess), new DelegateFailure(checkFailure), false, true);
	}

	void checkSuccess(Dictionary<string, object> ret_data)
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
		Destroy(this.gameObject);
	}

	// Nothing to show when the check fails.
	void checkFailure(Dictionary<string, object> ret_data)
	{
		Destroy(this.gameObject);
	}

	void closeWindow()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		Destroy(this.gameObject);
	}
}
