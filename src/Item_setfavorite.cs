using System.Collections.Generic;

/// <summary>
/// Sets or clears the favourite mark of one item; on success the local flag and the row follow.
/// </summary>
public class Item_setfavorite : MenuApiAction
{
	private string itemId;
	private bool favorite;
	private FavoriteSetting_Item caller;

	public void startSet(string item_id, bool is_favorite, FavoriteSetting_Item setting)
	{
		itemId = item_id;
		favorite = is_favorite;
		caller = setting;

		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", itemId);
		post.Add("favorite", favorite ? 1 : 0);
		send(DefineURL.ServerURL + "item/set_favorite", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		if (MenuCommon.UserItem.PossData.ContainsKey(itemId))
		{
			MenuCommon.UserItem.PossData[itemId].Favorite = favorite;
		}
		cleanup();
		if (caller != null)
		{
			caller.settingIcon(favorite);
		}
	}
}
