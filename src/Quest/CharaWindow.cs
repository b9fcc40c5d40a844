/*
 * Shows one character's detail window and turns its two buttons into an ability use or a return to
 * battle. Initialize creates the buttons, whose UIButtonMessage calls OnUse or OnClose here, and
 * hides the window; SetDetailWindow opens it with the flags that OnUse checks.
 */
using UnityEngine;

/// <summary>
/// キャラの詳細ウィンドウ: 今のメメントの枠のアビリティを UseButton で使う (PlayerCharaController.PlayAbility)、
/// CloseButton で閉じて戦闘に戻る
/// </summary>
public class CharaWindow : MonoBehaviour
{
	private int mId = -1;
	private bool mIsOpen;
	private bool mIsReady;
	private bool mIsSilence;

	public void Initialize()
	{
		mId = -1;
		mIsOpen = false;
		foreach (string name in new[] { "UseButton", "CloseButton" })
		{
			// A button already present under that name is kept.
			if (transform.Find(name) != null) continue;
			GameObject button = new GameObject(name);
			button.transform.parent = transform;
			UIButtonMessage message = button.AddComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = name == "UseButton" ? "OnUse" : "OnClose";
		}
		gameObject.SetActive(false);
	}

	// id のキャラの詳細を開く (isReady: アビリティ使用可, silence: 沈黙中, enochianNo: エノキアンの段)
	public void SetDetailWindow(int id, bool isReady, bool silence, int enochianNo)
	{
		mId = id;
		mIsOpen = true;
		mIsReady = isReady;
		mIsSilence = silence;
		gameObject.SetActive(true);
	}

	public void CloseWindow(){ mIsOpen = false; mId = -1; gameObject.SetActive(false); }
	public bool IsOpen(){ return mIsOpen; }
	public int GetId(){ return mId; }

	// 使う: 溜まっていて封じられていなければアビリティを出す (終わりで戦闘の入力が戻る)
	void OnUse()
	{
		if (!mIsOpen || !mIsReady || mIsSilence) return;
		// The id is copied first because CloseWindow resets mId to -1.
		int id = mId;
		CloseWindow();
		FindObjectOfType<PlayerCharaController>().PlayAbility(id);
	}

	// 閉じる: 戦闘の入力を戻す
	void OnClose()
	{
		if (!mIsOpen) return;
		CloseWindow();
		FindObjectOfType<BattleMain>().SceneEnable(true, false);
	}
}
