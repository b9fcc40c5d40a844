using System.Collections.Generic;

/// <summary>
/// Abandons the run in progress, then shows the entrance's start panel again.
/// </summary>
public class Chocobo_cancel : ChocoboApiBase
{
	private ChocoboEntrance entrance;

	public void start(ChocoboEntrance entrance_script)
	{
		entrance = entrance_script;
		MainMenuScript.dispMenuInputMask();
		request("chocobo/cancel");
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		MainMenuScript.closeMenuInputMask();
		entrance.finishCancel();
	}

	protected override void onFailure(Dictionary<string, object> ret_data)
	{
		MainMenuScript.closeMenuInputMask();
	}
}
