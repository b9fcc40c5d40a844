using UnityEngine;
using System.Collections;

using PffMultiPlay;

/// <summary>
/// フォトンバトル.
/// </summary>
public class PhotonBattle : Photon.MonoBehaviour
{
	/** static : Manager本体 */
	private static GameObject goPhotonBattle;
	private static PhotonView photon_view;

	/// <summary>
	/// 以下はテストクラス.
	/// </summary>

	/** private : プレイヤーデータキュー */
	private Queue q_typeA;

	/** private : ランデータキュー */
	private Queue q_typeB;

	/** private : バフ配列 */
	private Queue q_buff;

	public class PlayerQueue
	{
		public int playerID;
		public int actionID;
		public int characterID;
		public int actionKind;
	}

	public class RunQueue
	{
		public int playerID;
		public int actionID;
		public int characterID;
		public int actionKind;
	}

	/// <summary>
	/// 初期化・起動時一度のみ実行.
	/// </summary>
	private void Start()
	{
		
		// テスト
		q_typeA = new Queue ();
		q_typeB = new Queue ();
		q_buff = new Queue ();		
	}



	/// <summary>
	/// プレイヤーのデータが揃っているか。
	/// </summary>
	/// <returns><c>true</c>, if fill player was checked, <c>false</c> otherwise.</returns>
	public bool checkFillPlayer()
	{
		return false;
	}

	/// <summary>
	/// キューにプレイヤーデータを入力する (RPC)
	/// </summary>
	/// <param name="pq">Pq.</param>
	public void PlayerEnQueueRPC(PlayerQueue pq)
	{
		// キューにプレイヤーの情報をつめる
		object[] args = new object[4];
		args [0] = pq.playerID;
		args [1] = pq.actionID;
		args [2] = pq.characterID;
		args [3] = pq.actionKind;
		// AllViaServer makes every client, the sender included, enqueue in the order the server
		// relays. This keeps the queues on all clients in the same order.
		photon_view.RPC ("PlayerEnQueue", PhotonTargets.AllViaServer, args);
	}

	/// <summary>
	/// キューにプレイヤーデータを入力する (RPC)
	/// </summary>
	[PunRPC]
	public void PlayerEnQueue(int player, int action, int chara, int kind)
	{
		PlayerQueue pq = new PlayerQueue ();
		pq.playerID = player;
		pq.actionID = action;
		pq.characterID = chara;
		pq.actionKind = kind;

		// The queues exist only after Start, so this RPC must not arrive before Start has run.
		q_typeA.Enqueue (pq);
	}

	/// <summary>
	/// プレイヤーキューから一つデータを取り出す.
	/// </summary>
	[PunRPC]
	public void PlayerDeQueue()
	{
		// On an empty queue this does nothing.
		if (this.q_typeA.Count > 0) 
		{
			PlayerQueue pq = new PlayerQueue ();
			pq = (PlayerQueue)this.q_typeA.Dequeue ();

			Debug.Log ("PlayerDeQueue : playerID = " + pq.playerID);
			Debug.Log ("PlayerDeQueue : actionID = " + pq.actionID);
			Debug.Log ("PlayerDeQueue : characterID = " + pq.characterID);
		}
	}


}
