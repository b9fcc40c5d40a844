using UnityEngine;

/// <summary>
/// 選択肢のボタン入力を待つ (状態 0 未入力, 1 入力済み); 各技の入力が選んだ番号を名前を付けて返す
/// </summary>
public class ChoiceInput : MonoBehaviour
{
	private int mState;
	protected int mSelectId = -1;

	public void Initialize()
	{
		mState = 0;
		mSelectId = -1;
	}

	// ボタン (id は選んだ番号)
	public void OnSelect(int id)
	{
		mSelectId = id;
		mState = 1;
	}

	public int GetState(){ return mState; }
}
