/// <summary>
/// Pairs a level Lv with an integer Exp value; no logic.
/// </summary>
public class m_gilgamesh_exp {

	public m_gilgamesh_exp(){
	}

	public int Lv { get; set; }
	public int Exp { get; set; }
}
