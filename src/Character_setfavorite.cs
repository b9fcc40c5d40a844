using System.Collections.Generic;

/// <summary>
/// Sets or clears the favourite mark of one memoria; on success the local flag and the icon follow.
/// </summary>
public class Character_setfavorite : MenuApiAction
{
	private string charaId;
	private bool favorite;
	private FavoriteSetting_Character caller;

	public void startSet(string chara_id, bool is_favorite, FavoriteSetting_Character setting)
	{
		charaId = chara_id;
		favorite = is_favorite;
		caller = setting;

		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", charaId);
		post.Add("favorite", favorite ? 1 : 0);
		send(DefineURL.ServerURL + "character/set_favorite", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		if (MenuCommon.UserUnit.PossData.ContainsKey(charaId))
		{
			MenuCommon.UserUnit.PossData[charaId].Favorite = favorite;
		}
		if (caller != null)
		{
			caller.settingIcon(favorite);
		}
		cleanup();
	}
}
