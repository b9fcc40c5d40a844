/// <summary>
/// Holds an NG rule id with its rule data string.
/// </summary>
public class m_pict_ng_question {
	public m_pict_ng_question(){}

	public int Id{ get; set;}	//NGルールID
	public string Data{ get; set;}	//NG×ルールデータ
}
