using UnityEngine;

/// <summary>
/// キャラの詳細ウィンドウ
/// </summary>
public class CharaWindow : MonoBehaviour
{
	private int mId = -1;
	private bool mIsOpen;

	public void Initialize(){ mId = -1; mIsOpen = false; }

	// id のキャラの詳細を開く (isReady: アビリティ使用可, silence: 沈黙中, enochianNo: エノキアンの段)
	public void SetDetailWindow(int id, bool isReady, bool silence, int enochianNo)
	{
		mId = id;
		mIsOpen = true;
	}

	public void CloseWindow(){ mIsOpen = false; mId = -1; }
	public bool IsOpen(){ return mIsOpen; }
	public int GetId(){ return mId; }
}
