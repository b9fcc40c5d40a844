/// <summary>プレイヤー称号データ.</summary>
public class m_player_title {

	/// <summary>
	/// One reward entry: an id, a name, and integer kind, id and amount.
	/// </summary>
	public class reward {
		public reward() {
		}
		public int Id{ get; set;}
		public string Name{ get; set;}
		public int RewardKind{ get; set;}
		public int RewardId{ get; set;}
		public int RewardAmount{ get; set;}
	}

	public m_player_title()
	{
		// Reward starts empty so getRewardName can read Count on a new title.
		Reward = new System.Collections.Generic.List<reward> ();
	}

	public int Id{ get; set;}
	public string Name{ get; set;}
	public string Info{ get; set;}

	public  System.Collections.Generic.List<reward> Reward{ get; set;}

	/// <summary>
	/// Joins reward names with commas and no spaces, e.g. A and B give A,B; with no rewards it
	/// returns MenuCommon.NoString.
	/// </summary>
	public string getRewardName(){
		string ret = string.Empty;
		if (Reward.Count > 0) {
			int num = 0;
			foreach (var elem in Reward) {
				if(num >0 ){
					ret += ",";
				}
				ret += elem.Name;
				num++;
			}
		} else {
			ret = MenuCommon.NoString;
		}
		return ret;
	}
}
