/// <summary>
/// グランドトラインの選択: 選択肢のボタン入力を待つ (状態 0 未入力, 1 入力済み)
/// </summary>
public class GrandTrineInput : ChoiceInput
{
	public int GetGrandTrineId(){ return mSelectId; }
}
