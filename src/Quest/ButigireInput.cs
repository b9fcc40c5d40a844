using UnityEngine;

/// <summary>
/// ぶちぎれの連打入力: 選択肢のボタン入力を待つ (状態 0 未入力, 1 入力済み)
/// </summary>
public class ButigireInput : MonoBehaviour
{
	private int mState;
	private int mSelectId = -1;
	private GameObject gobjChara;

	public void Initialize(GameObject chara)
	{
		gobjChara = chara;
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
	public int GetInputId(){ return mSelectId; }
}
