using UnityEngine;

/// <summary>
/// 必殺技の選択: 選択肢のボタン入力を待つ (状態 0 未入力, 1 入力済み)
/// </summary>
public class HissatuInput : ChoiceInput
{
	private Camera mCamera;

	public void Initialize(Camera camera)
	{
		mCamera = camera;
		Initialize();
	}

	public int GetPlayHissatuId(){ return mSelectId; }
}
