/*
 * A confirm window that SetGiveupWindow opens and either button closes, clearing the open flag
 * first.
 */
using UnityEngine;

/// <summary>
/// 降参の確認窓 (ポーズメニュー): はい で QuestMain の降参 (クエストを抜ける)、いいえ で戦闘に戻る
/// </summary>
public class GiveupWindow : MonoBehaviour
{
	public GameObject gobjQuestMain;
	private bool mIsOpen;

	public void SetGiveupWindow(){ mIsOpen = true; gameObject.SetActive(true); }
	public bool IsOpen(){ return mIsOpen; }

	private QuestMain Quest()
	{
		return gobjQuestMain != null ? gobjQuestMain.GetComponent<QuestMain>() : FindObjectOfType<QuestMain>();
	}

	// いいえ: 窓を閉じて操作を戻す
	public void OnNo()
	{
		mIsOpen = false;
		gameObject.SetActive(false);
		QuestMain qm = Quest();
		// Hands control back to QuestMain by clearing its window state.
		if (qm != null) qm.SetWindowEnable(false);
	}

	// はい: 降参
	public void OnYes()
	{
		mIsOpen = false;
		gameObject.SetActive(false);
		// The quest end is saved before QuestMain is told to give up.
		QuestSave.EndSet();
		QuestMain qm = Quest();
		if (qm != null) qm.SendMessage("OnGameOverGiveUp");
	}
}
