using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes party preset pid the current party on the server, then locally. For the leader window
/// (is_leader) switching to the leader party fetches the leader, and closing it (is_close)
/// switches back and redraws the party screen; a preset tab redraws it at once. receiver, when
/// given, is told "finishSwitchParty" instead of the party screen.
/// </summary>
public class Party_switchparty : MenuApiAction
{
	private int partyNo;
	private Menu_PartyScript partyMenu;
	private bool isLeader;
	private GameObject receiver;
	private bool isClose;

	public void startSwitch(int pid, Menu_PartyScript party_menu, bool is_leader, GameObject event_receiver, bool is_close)
	{
		partyNo = pid;
		partyMenu = party_menu;
		isLeader = is_leader;
		receiver = event_receiver;
		isClose = is_close;

		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("pid", partyNo);
		send(DefineURL.ServerURL + "party/switch_party", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		// The leader party is shown through the leader window; it does not become a preset.
		if (partyNo != Define.LEADER_PID)
		{
			MenuCommon.UserUnit.CurrentPartyNo = partyNo;
		}
		cleanup();

		if (isLeader && !isClose)
		{
			MainMenuScript.switchLeaderPid();
		}
		else if (receiver != null)
		{
			receiver.SendMessage("finishSwitchParty", SendMessageOptions.DontRequireReceiver);
		}
		else if (partyMenu != null)
		{
			partyMenu.finishSwitchParty();
		}
	}
}
