/*
 * Plain data for one room member: a user id and a presence flag.
 */
namespace MultiPlayMenu {
	/// <summary>
	/// 単体プレイヤーのデータを保持するクラス
	/// </summary>
	public class RoomMember
	{
		public string userID;
		public bool isExistence;
	}

}
