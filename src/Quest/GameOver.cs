using UnityEngine;

/// <summary>
/// 全滅の画面: コンティニュー (QuestMain.SetContinue) か 降参 (QuestMain の降参ボタン処理) を選ぶ
/// </summary>
public class GameOver : MonoBehaviour
{
	public GameObject gobjQuestMain;
	private bool mIsSet;

	// 場面では隠れて置かれ、QuestMain が全滅の後で出す
	void Awake(){ gameObject.SetActive(false); }

	public void Set(){ mIsSet = true; gameObject.SetActive(true); }
	public bool IsSet(){ return mIsSet; }

	private QuestMain Quest()
	{
		return gobjQuestMain != null ? gobjQuestMain.GetComponent<QuestMain>() : FindObjectOfType<QuestMain>();
	}

	// コンティニュー: HP を戻して戦闘を続ける
	public void OnContinue()
	{
		mIsSet = false;
		QuestSave.Continue();
		QuestMain qm = Quest();
		if (qm != null) qm.SetContinue();
	}

	// 降参
	public void OnGiveUp()
	{
		mIsSet = false;
		QuestSave.EndSet();
		QuestMain qm = Quest();
		if (qm != null) qm.SendMessage("OnGameOverGiveUp");
	}
}
