using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Takes the rewards of the cleared plates that can be harvested (all of them, or one plate), then
/// rebuilds the picross-board list from the plates the reply sends back.
/// </summary>
public class Pictlogica_collectall : API_ActionBase
{
	const string c_path = "pictlogica/collect_all";

	private API_Access apiAccessor;
	private PlateData mPlate;

	public static string URL
	{
		get { return DefineURL.ServerURL + c_path; }
	}

	public void startGet()
	{
		startGet(null);
	}

	public void startGet(PlateData plate)
	{
		mPlate = plate;
		startIndicator();
		MainMenuScript.dispMenuInputMask();

		List<string> ids = new List<string>();
		foreach (PlateData p in MenuCommon.PlateDataDict.Values)
		{
			if (plate != null && p != plate) { continue; }
			if (p.IsClear && p.isHervest()) { ids.Add(p.PictId.ToString()); }
		}
		Dictionary<string, object> postData = new Dictionary<string, object>();
		postData.Add("pid", string.Join(",", ids.ToArray()));

		apiAccessor = this.gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(URL, postData, getSccess, getFailure, false, false);
	}

	/// <summary>
	/// Each row of the reply's "pictlogica" list replaces the plate with the same pid; the rewards'
	/// points come with it.
	/// </summary>
	void getSccess(Dictionary<string, object> ret_data)
	{
		Dictionary<string, object> returnData = (Dictionary<string, object>)ret_data["returnData"];
		if (returnData.ContainsKey("pictlogica") && returnData["pictlogica"] is IList<object>)
		{
			foreach (object row in (IList<object>)returnData["pictlogica"])
			{
				PlateData plate = new PlateData((Dictionary<string, object>)row);
				foreach (PlateData p in MenuCommon.PlateDataDict.Values)
				{
					if (p.PictId != plate.PictId) { continue; }
					p.IsClear = plate.IsClear;
					p.IsPerfect = plate.IsPerfect;
					p.ClearRecord = plate.ClearRecord;
					p.LastPlay = plate.LastPlay;
				}
			}
		}
		// The rewards' gil and other points, as the reply gives them (the header follows).
		Yakata_start.setUserData(returnData);
		endIndicator();
		MainMenuScript.closeMenuInputMask();
		if (Menu_PictScript.MenuPictScriptObject != null)
		{
			Menu_PictScript.MenuPictScriptObject.SendMessage("setPictlogicaItem");
		}
		GameObject.Destroy(this.gameObject);
	}

	void getFailure(Dictionary<string, object> ret_data)
	{
		endIndicator();
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[67], Vector2.zero, this.gameObject, "retry", "リトライ", null, null, "いいえ", false, string.Empty, true);
		MainMenuScript.closeMenuInputMask();
	}

	void retry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		startGet(mPlate);
	}
}
