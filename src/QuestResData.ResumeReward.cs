/// <summary>
/// QuestResData の追加分: 再開状態と報酬メメントの定義
/// </summary>
public partial class QuestResData
{
	/// <summary>
	/// ResumeData.BattleResume.State の値
	/// </summary>
	public enum eResumeState
	{
		start = 0,			// 開始直後
		battle = 1,			// バトル中
		winTreasure = 2,	// バトルに勝利(ドロップ確定)
		puzzleEnd = 3,		// バトル中のパズル終了
		end = 4,			// クエスト終了
	}

	/// <summary>
	/// メメント(記憶)の種類に対応したプレミアムスキルの番号。
	/// DamagePrem は力のメメント(Define.eMemento.power)と同じ値
	/// </summary>
	public enum eRewardMementoBasic
	{
		DamagePrem = 0,
		FishingBossSkill = 4,
	}

	/// <summary>
	/// クエストクリア時のレベルアップ情報 (QuestClearCharaParam.lvUpData)
	/// </summary>
	public class LvUpData
	{
	}
}
