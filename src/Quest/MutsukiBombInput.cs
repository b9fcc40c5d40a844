/// <summary>
/// ボムの種類の選択: 選択肢のボタン入力を待つ (状態 0 未入力, 1 入力済み)
/// </summary>
public class MutsukiBombInput : ChoiceInput
{
	private int mCharaId;

	public void Initialize(int charaId)
	{
		mCharaId = charaId;
		Initialize();
	}

	public int GetInputId(){ return mSelectId; }
}
