using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// チュートリアルクエストの進行: クエストの台本 (IdxResCS.QuestTutorialData0N、N はクエストの番号 lv) を
/// Resources "IdxRes/QuestTutorialData0N" から読み、バトルごとの組 (組の番号 = バトル番号) を 1 行ずつ流す。
/// 行の command: 0 = 説明 (TutorialCommon の塊 value1。読み終わるまで待つ)、1 = カーソル
/// (posX, posY + ofsY に置き、value1 が 0 なら消す)、2 = 問題 (Mondai/param0 を盤にする)、3 = 戦闘を進める。
/// 各行の後は wait フレーム (60fps) 待つ。台本を流し終えても戦闘は進む。
/// 問題はソフト側 (この台本) が出し、次の問題も同じ盤にする
/// </summary>
public class TutorialController : MonoBehaviour
{
	public const int CMD_MESSAGE = 0;
	public const int CMD_CURSOR = 1;
	public const int CMD_QUESTION = 2;
	public const int CMD_BATTLE = 3;

	// 台本の 1 行 (QuestTutorialData01..08 は同じ欄を持つ)
	public class Row
	{
		public int command;
		public int posX;
		public int posY;
		public int value1;
		public int value2;
		public string param0;
		public int wait;
		public int ofsY;
	}

	private List<List<Row>> mScript = new List<List<Row>>();
	private int mBattleId = -1;
	private int mRow;
	private float mWait;
	private bool mIsMsgWait;
	private bool mIsBattleOn;
	private string mQuestion = string.Empty;
	private int mRandomCount;

	void Awake()
	{
		// Without quest data, or for an lv outside 1 to 8, the script is empty and every battle is
		// allowed at once.
		mScript = Load(GameResData.questData != null ? GameResData.questData.lv : 0);
	}

	// クエスト lv の台本 (無ければ空)
	public static List<List<Row>> Load(int lv)
	{
		switch (lv)
		{
		case 1: return Rows<IdxResCS.QuestTutorialData01>(lv);
		case 2: return Rows<IdxResCS.QuestTutorialData02>(lv);
		case 3: return Rows<IdxResCS.QuestTutorialData03>(lv);
		case 4: return Rows<IdxResCS.QuestTutorialData04>(lv);
		case 5: return Rows<IdxResCS.QuestTutorialData05>(lv);
		case 6: return Rows<IdxResCS.QuestTutorialData06>(lv);
		case 7: return Rows<IdxResCS.QuestTutorialData07>(lv);
		case 8: return Rows<IdxResCS.QuestTutorialData08>(lv);
		}
		return new List<List<Row>>();
	}

	private static List<List<Row>> Rows<T>(int lv)
	{
		// lv is written with two digits, e.g. lv 3 loads "IdxRes/QuestTutorialData03".
		IdxResCS.File<T> file = new IdxResCS.File<T>("IdxRes/QuestTutorialData" + lv.ToString("00"));
		List<List<Row>> script = new List<List<Row>>();
		for (int i = 0; i < file.Count; i++)
		{
			List<Row> rows = new List<Row>();
			foreach (T data in file[i])
			{
				Row row = new Row();
				foreach (FieldInfo f in typeof(Row).GetFields())
				{
					// Copies by field name. Every Row field must exist in T under the same name
					// with an assignable type, or this line throws.
					f.SetValue(row, typeof(T).GetField(f.Name).GetValue(data));
				}
				rows.Add(row);
			}
			script.Add(rows);
		}
		return script;
	}

	// battleId のバトルの台本を始める
	public void SetStart(int battleId)
	{
		mBattleId = battleId;
		mRow = 0;
		mWait = 0;
		mIsMsgWait = false;
		mIsBattleOn = false;
	}

	void Update()
	{
		// mBattleId stays -1 until SetStart, so nothing runs before the first battle is set.
		if (mBattleId < 0) return;
		if (mIsMsgWait)
		{
			// Waits for the message first. A message row's wait starts counting only after the
			// message ends.
			if (!TutorialCommon.IsMsgEnd()) return;
			mIsMsgWait = false;
		}
		if (mWait > 0)
		{
			// wait is in 60fps frames, scaled by deltaTime: a wait of 30 lasts half a second at
			// any frame rate.
			mWait -= Time.deltaTime * 60f;
			return;
		}
		// A battle number past the end of the script counts as finished, so the battle is allowed.
		List<Row> rows = mBattleId < mScript.Count ? mScript[mBattleId] : null;
		if (rows == null || mRow >= rows.Count)
		{
			mIsBattleOn = true;
			return;
		}
		Row row = rows[mRow++];
		// Taken before running the command, so every command waits the same way.
		mWait = row.wait;
		switch (row.command)
		{
		case CMD_MESSAGE:
			TutorialCommon.SetContinue(row.value1);
			mIsMsgWait = true;
			break;
		case CMD_CURSOR:
			TutorialCommon.SetCursorPos(new Vector3(row.posX, row.posY + row.ofsY, 0f));
			TutorialCommon.SetCursorActive(row.value1 != 0);
			break;
		case CMD_QUESTION:
			// Kept so SetRandomMondai can load the same board again.
			mQuestion = row.param0 ?? string.Empty;
			QuestMain quest = FindObjectOfType<QuestMain>();
			if (quest != null) quest.SetLoadQuestion(mQuestion);
			break;
		case CMD_BATTLE:
			mIsBattleOn = true;
			break;
		}
	}

	// 説明を読み終え、台本が戦闘を許したか
	public bool IsBattleOn(){ return mIsBattleOn && !mIsMsgWait; }

	public void SetBattleEnd(){ mIsBattleOn = false; }

	// 説明の窓が閉じていれば次の問題へ
	public bool IsNextQuestion(){ return !mIsMsgWait && !TutorialCommon.IsActive(); }

	// 次の問題: 台本の盤をもう一度出す (台本に盤が無ければ作った盤)
	public void SetRandomMondai()
	{
		// Counted even when there is no board to load again.
		mRandomCount++;
		if (string.IsNullOrEmpty(mQuestion)) return;
		QuestMain quest = FindObjectOfType<QuestMain>();
		if (quest != null) quest.SetLoadQuestion(mQuestion);
	}

	public int GetRandomCount(){ return mRandomCount; }
	public int GetBattleId(){ return mBattleId; }
}
