using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers for the exa battle (エクサバトリア): the per-turn battle log and the result report
/// that QuestMain polls through getResultStat.
/// Result codes: 0 nothing yet, 102 waiting for the server, 1/2 reported, 103 retry restart,
/// -1 and 3..8 errors (QuestMain.SetExaErrorWindow).
/// </summary>
public class ExabUtility
{
	public const int RESULT_NONE = 0;
	public const int RESULT_OK = 1;
	public const int RESULT_COMM_ERROR = 3;
	public const int RESULT_WAIT = 102;

	/// <summary>
	/// 1ターン分の討伐記録 (BattleLog が送信用の文字列にする)
	/// </summary>
	public class BattleTurnData
	{
		public int physical_damage;
		public int magical_damage;
		public int skill_damage;
		public float break_point;
		public int critical_num;
		public List<int> magic_id_list = new List<int>();
		public List<int> skill_id_list = new List<int>();
		public float rem_break_time;
		public int mement;
		public int block_num;
		public int retry_num;
		public int elapsed_time;
		public int difficulty;
		public int leader_skill;
		public List<int> debuff_id_list = new List<int>();
		public int debuff_damage;
		public List<int> characteristic_skill_id_list = new List<int>();
		public List<int> characteristic_skill_gauge = new List<int>();
		public int characteristic_skill_damage;
		public int party_hp;
		public List<int> monster_hp_list = new List<int>();
	}

	// ブレイク回数 (エントリー時にリセット)
	public static int breakNum = 0;

	static int mResultStat = RESULT_NONE;

	public static void PlaySE_OK()
	{
		SoundDrv.PlaySe("se1001");
	}

	public static void setResultStat(int stat)
	{
		mResultStat = stat;
	}

	public static int getResultStat()
	{
		return mResultStat;
	}

	/// <summary>
	/// Reports the damage dealt to each monster and the turn log. The result code is RESULT_WAIT
	/// until the server answers; then the server's "stat" (RESULT_OK when it sends none), or
	/// RESULT_COMM_ERROR on failure, which offers a resend.
	/// </summary>
	public static void setBattleResult(API_Access api, List<int> monsterDamage, bool retry, List<BattleTurnData> turnList)
	{
		mResultStat = RESULT_WAIT;

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Add("damage", monsterDamage.ToArray());
		sendData.Add("retry", retry ? 1 : 0);
		sendData.Add("break_num", breakNum);
		string battlelog = string.Empty;
		if (turnList != null)
		{
			battlelog = BattleLog.setEndlessBattleData(turnList);
		}
		sendData.Add("battlelog", battlelog);

		api.StartAccess(DefineURL.EXABATTLIA_BATTLE_END, sendData, new DelegateSuccess(successBattleResult), new DelegateFailure(failureBattleResult), false, false);
	}

	static void successBattleResult(Dictionary<string, object> retDat)
	{
		int stat = RESULT_OK;
		if (retDat != null && retDat.ContainsKey("returnData"))
		{
			Dictionary<string, object> returnData = retDat["returnData"] as Dictionary<string, object>;
			if (returnData != null && returnData.ContainsKey("stat"))
			{
				stat = int.Parse(returnData["stat"].ToString());
			}
			// A won battle's plates and achievements, for Menu_ExaSuccess.
			if (returnData != null && stat == RESULT_OK)
			{
				Menu_ExaBattlia.SetBattleResult(returnData);
			}
		}
		mResultStat = stat;
	}

	static void failureBattleResult(Dictionary<string, object> retDat)
	{
		mResultStat = RESULT_COMM_ERROR;
	}
}
