/*
 * Plain data about one other player in a party: ids, name, leader index, ready flag and memoria
 * sets.
 */
namespace MultiPlayMenu
{
	/// <summary>
	/// パーティアクターが所持する他プレイヤーのデータクラス
	/// </summary>
	public class PartyData {
		public int		playerID;
		public string 		userID;
		public string		userName;
		public int					leaderIndex;
		public bool					isStartOK;

		public System.Collections.Generic.List<MenuCommon.MemoriaSet> memoriaSet;
	}
}
