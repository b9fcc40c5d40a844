/*
 * Drives the extra battle's time-up window. Awake caches the object in a static field and hides
 * it, so GetGameObject can still reach it while it is inactive; SetTimeUp shows it. OnContinue
 * asks QuestMain to report with a retry, and Update then polls ExabUtility's result status each
 * frame until the status is one of the handled values.
 */
using UnityEngine;

/// <summary>
/// エクストラバトルの時間切れ/コンティニュー窓: コンティニューでここまでのダメージを報告して戦闘を続け、
/// 終了で最後の報告をしてバトルを終える
/// </summary>
public class ExaContinueWindow : MonoBehaviour
{
	private static GameObject s_obj;
	private bool mIsTimeUp;
	private bool mIsContinue;

	// 場面では隠れて置かれ、時間切れで出る (Menu_ExaEntryRoot が出ているかを見る)
	void Awake(){ s_obj = gameObject; gameObject.SetActive(false); }

	public static GameObject GetGameObject(){ return s_obj; }
	public void SetEnable(bool isEnable){ s_obj = gameObject; gameObject.SetActive(isEnable); }
	public void SetTimeUp(){ mIsTimeUp = true; SetEnable(true); }
	public bool IsTimeUp(){ return mIsTimeUp; }

	// コンティニュー: ここまでのダメージを報告し (retry)、返事を待って再開する
	public void OnContinue()
	{
		SoundDrv.PlaySe("se1001");
		mIsContinue = true;
		FindObjectOfType<QuestMain>().SetExaResult(true);
	}

	// 終了: 最後の報告 (QuestMain が返事でメニューへ戻す)
	public void OnEnd()
	{
		SoundDrv.PlaySe("se1001");
		mIsTimeUp = false;
		SetEnable(false);
		FindObjectOfType<QuestMain>().SetExaResult(false, true);
	}

	void Update()
	{
		// Polling runs only between OnContinue and a handled result; any other status is simply
		// polled again on the next frame.
		if (!mIsContinue) return;
		int stat = ExabUtility.getResultStat();
		if (stat == ExabUtility.RESULT_OK)
		{
			mIsContinue = false;
			mIsTimeUp = false;
			SetEnable(false);
			FindObjectOfType<QuestMain>().ExaRestart();
		}
		// ePが足りない: eP購入窓 (開くと QuestMain がこの窓を出し直す)
		else if (stat == 7)
		{
			mIsContinue = false;
			MEnu_ExaEpWindow.InitEpWindow(0);
		}
	}
}
