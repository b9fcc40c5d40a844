using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Checks the parameter the app was opened with (a collaboration event link) with the server
/// before the menu goes on; the rewards it gives are queued for Menu_CollaboRewardScript. With no
/// parameter the caller goes on at once.
/// </summary>
public class EventParam_checkurl : MonoBehaviour
{
	static string EVENT_PARAM_CHECK_URL { get { return DefineURL.ServerURL + "event_param/check_url"; } }

	// Set when the app is opened from an event link; cleared once checked.
	public static string SchemeParam = null;

	// The engine hands on the link that opened the app (absoluteURL) once the app has started.
	[RuntimeInitializeOnLoadMethod]
	static void takeLaunchLink()
	{
		if (!string.IsNullOrEmpty(Application.absoluteURL))
		{
			SchemeParam = Application.absoluteURL;
		}
	}

	MainMenuScript mMenu;
	FooterMenuScript mFooter;

	public void startGet(MainMenuScript menu)
	{
		mMenu = menu;
		check();
	}

	public void startGet(FooterMenuScript footer)
	{
		mFooter = footer;
		check();
	}

	void check()
	{
		if (string.IsNullOrEmpty(SchemeParam))
		{
			finish();
			return;
		}
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("param", SchemeParam);
		SchemeParam = null;
		gameObject.AddComponent<API_Access>().StartAccess(EVENT_PARAM_CHECK_URL, post, checkSuccess, checkFailure, true);
	}

	void checkSuccess(Dictionary<string, object> ret_data)
	{
		if (ret_data.ContainsKey("reward") && ret_data["reward"] is Dictionary<string, object>[])
		{
			if (Menu_CollaboRewardScript.RewardList == null)
			{
				Menu_CollaboRewardScript.RewardList = new List<Menu_CollaboRewardScript.RewardData>();
			}
			foreach (Dictionary<string, object> d in (Dictionary<string, object>[])ret_data["reward"])
			{
				Menu_CollaboRewardScript.RewardData reward = new Menu_CollaboRewardScript.RewardData();
				reward.type = (Define.eItemType)Convert.ToInt32(d["kind"]);
				reward.id = Convert.ToInt32(d["id"]);
				reward.amount = Convert.ToInt32(d["num"]);
				reward.message = Convert.ToString(d["message"]);
				reward.message2 = Convert.ToString(d["message2"]);
				Menu_CollaboRewardScript.RewardList.Add(reward);
			}
		}
		finish();
	}

	// An unknown or spent link is dropped; the menu goes on.
	void checkFailure(Dictionary<string, object> ret_data)
	{
		finish();
	}

	void finish()
	{
		if (mMenu != null)
		{
			mMenu.finishUrlCheck();
		}
		if (mFooter != null)
		{
			mFooter.finishCheckUrl();
		}
		Destroy(gameObject);
	}
}
