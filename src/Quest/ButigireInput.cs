using UnityEngine;

/// <summary>
/// ぶちぎれの連打入力: 選択肢のボタン入力を待つ (状態 0 未入力, 1 入力済み)
/// </summary>
public class ButigireInput : ChoiceInput
{
	private GameObject gobjChara;

	public void Initialize(GameObject chara)
	{
		gobjChara = chara;
		Initialize();
	}

	public int GetInputId(){ return mSelectId; }
}
