using UnityEngine;

/// <summary>
/// デバッグ画面 (アビリティ確認・キャラ確認) の共通処理
/// </summary>
public partial class FFPrsDebug : MonoBehaviour {

	// デバッグ画面の戻り先
	public const string c_launcherScene = "Launcher";

	// デバッグ用キャラの能力値
	private const float c_debugHp = 9999.0f;
	private const float c_debugParam = 100.0f;

	/// <summary>
	/// 戻るキー (Escape / Android の戻る) でランチャーへ戻る。毎フレーム呼ぶ
	/// </summary>
	public static void LauncherBack() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.LoadLevel(c_launcherScene);
		}
	}

	/// <summary>
	/// デバッグ画面のキャラ能力値を作る。PlayerChara.Initialize より先に呼ぶ。
	/// GameResData.partyNum 人 (先頭から) を職業 0・武器 0 の素の状態で有効にし、見た目を読み込む
	/// </summary>
	public static void InitCharacterParam() {
		if (GameResData.questData == null) {
			GameResData.questData = new GameResData.QuestData(1);
		}
		QuestResData.leaderId = 0;
		// 戦闘中の状態の置き場
		if (QuestResData.resumeBattle == null) {
			QuestResData.resumeBattle = new ResumeData.BattleResume();
		}
		// メメントなし
		QuestResData.memento = new QuestResData.MementoData();
		QuestResData.memento.type = Define.eMemento.none;

		for (int i = 0; i < GameResData.PLAYER_MAX; ++i) {
			GameResData.CharaStatus st = GameResData.player[i];
			st.Initialize();
			st.enable = (i < GameResData.partyNum);
			st.lv = 1;
			st.hp = c_debugHp;
			st.maxHp = c_debugHp;
			st.strength = c_debugParam;
			st.intelligence = c_debugParam;
			st.agility = c_debugParam;
			st.luck = c_debugParam;
			st.atk = c_debugParam;
			st.def = c_debugParam;
			st.mdef = c_debugParam;
			st.baseStr = c_debugParam;
			st.baseInt = c_debugParam;
			// 有効でない枠は職業なし (読み込まない)
			st.jobId = st.enable ? 0 : -1;
			CharacterLoader.LoadRequestAll(i);
		}
	}

	/// <summary>
	/// キャラ確認の開始: 先頭のキャラを職業 id と今選んでいる武器にする (見た目は SetUnitType で読み込む)
	/// </summary>
	public static void InitAnimCheck(int id) {
		GameResData.CharaStatus st = GameResData.player[0];
		st.jobId = id;
		st.equipMainWeapon.kind = st.weaponType;
		st.equipMainWeapon.id = st.weaponId;
	}
}
