using UnityEngine;

/// <summary>
/// チュートリアルクエストの進行: バトルごとに説明 (TutorialCommon のメッセージ塊) を出し、
/// 読み終わるまで戦闘と次の問題を待たせる。塊 0 はクエスト開始時に QuestMain が出す
/// </summary>
public class TutorialController : MonoBehaviour
{
	private int mBattleId = -1;
	private bool mIsBattleOn;
	private int mRandomCount;

	// battleId のバトルの説明を始める (塊は battleId + 1)
	public void SetStart(int battleId)
	{
		mBattleId = battleId;
		mIsBattleOn = false;
		TutorialCommon.SetContinue(battleId + 1);
	}

	// 説明を読み終えたら戦闘に進める
	public bool IsBattleOn()
	{
		if (!mIsBattleOn && TutorialCommon.IsMsgEnd()) mIsBattleOn = true;
		return mIsBattleOn;
	}

	public void SetBattleEnd(){ mIsBattleOn = false; }

	// 説明の窓が閉じていれば次の問題へ
	public bool IsNextQuestion(){ return !TutorialCommon.IsActive(); }

	// 問題を選び直した回数 (チュートリアルは良い盤が出るまで選び直す)
	public void SetRandomMondai(){ mRandomCount++; }
	public int GetRandomCount(){ return mRandomCount; }
	public int GetBattleId(){ return mBattleId; }
}
