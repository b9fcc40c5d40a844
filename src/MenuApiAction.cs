using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the party, catalogue and fusion server actions: the menu is masked while the request
/// runs, a refusal (errorCode beside returnCode 1) shows its window and leaves the user's state
/// as it was, a failure offers a retry that resends the same post, and cleanup removes the object.
/// </summary>
public class MenuApiAction : API_ActionBase
{
	protected API_Access apiAccessor;
	private string url;
	private Dictionary<string, object> postData;
	// The fusion and alchemy screens close before their request: a refusal's OK returns to the party top.
	protected bool toPartyTop;

	protected void send(string api_url, Dictionary<string, object> post_data)
	{
		url = api_url;
		postData = post_data;
		MainMenuScript.dispMenuInputMask();
		startIndicator();
		if (apiAccessor == null)
		{
			apiAccessor = gameObject.AddComponent<API_Access>();
		}
		apiAccessor.StartAccess(url, postData, new DelegateSuccess(onReply), new DelegateFailure(onFailure), false, false);
	}

	// The server's refusal reaches the success callback (API_Access); it is read as Party's handlers do.
	private void onReply(Dictionary<string, object> ret_data)
	{
		if (ret_data.ContainsKey("errorCode"))
		{
			cleanup();
			// The item detail (a favourite's) is closed as an answer closes it, or no window can open.
			if (MainMenuScript.mainMenuScript.windowManager.itemDetail.activeSelf)
			{
				MainMenuScript.closeItemDetailWindow();
			}
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[66], Vector2.zero, toPartyTop ? Menu_PartyScript.MenuPartyScriptObject : null, "closeRefusalWindow", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			return;
		}
		onSuccess(ret_data);
	}

	protected virtual void onSuccess(Dictionary<string, object> ret_data)
	{
		cleanup();
	}

	/// <summary>
	/// An error code from the server leads to a full reload; any other failure offers a retry.
	/// </summary>
	protected virtual void onFailure(Dictionary<string, object> ret_data)
	{
		MainMenuScript.closeMenuInputMask();
		endIndicator();
		if (ret_data != null && ret_data.ContainsKey("errorCode"))
		{
			Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[81], Vector2.zero, gameObject, "reload", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
		}
		else
		{
			// リトライ
			Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[67], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
		}
	}

	private void retry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		send(url, postData);
	}

	private void reload()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		MainMenuScript.dispMenuInputMaskAlpha();
		SeqList.Menu_DownLoading.EntryLoading();
	}

	protected void cleanup()
	{
		endIndicator();
		MainMenuScript.closeMenuInputMask();
		Destroy(gameObject);
	}

	/// <summary>Reads an int of the reply, or fallback when the key is missing.</summary>
	protected static int readInt(Dictionary<string, object> ret_data, string key, int fallback)
	{
		return ret_data.ContainsKey(key) && ret_data[key] != null ? System.Convert.ToInt32(ret_data[key]) : fallback;
	}

	/// <summary>Replaces or adds the memoria the reply carries under key.</summary>
	protected static u_character readCharacter(Dictionary<string, object> ret_data, string key)
	{
		if (!ret_data.ContainsKey(key) || ret_data[key] == null)
		{
			return null;
		}
		u_character chara = new u_character((Dictionary<string, object>)ret_data[key]);
		MenuCommon.UserUnit.PossData[chara.Id] = chara;
		return chara;
	}

	/// <summary>Replaces or adds the item the reply carries under key.</summary>
	protected static u_item readItem(Dictionary<string, object> ret_data, string key)
	{
		if (!ret_data.ContainsKey(key) || ret_data[key] == null)
		{
			return null;
		}
		u_item item = new u_item((Dictionary<string, object>)ret_data[key]);
		MenuCommon.UserItem.PossData[item.Id] = item;
		return item;
	}

	/// <summary>The memoria leave the possession list; the items they wore are free again.</summary>
	protected static void removeCharacters(List<string> ids)
	{
		foreach (string id in ids)
		{
			MenuCommon.UserUnit.PossData.Remove(id);
		}
		foreach (u_item item in MenuCommon.UserItem.PossData.Values)
		{
			if (!string.IsNullOrEmpty(item.OwnerId) && ids.Contains(item.OwnerId))
			{
				item.OwnerId = string.Empty;
				item.EquipSlot = 0;
			}
		}
	}

	protected static void removeItems(List<string> ids)
	{
		foreach (string id in ids)
		{
			MenuCommon.UserItem.PossData.Remove(id);
		}
	}
}
