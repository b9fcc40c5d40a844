/// <summary>
/// Holds a Point and PointBonus value for a Rare value.
/// </summary>
public class m_gilgamesh_mastery {

	public m_gilgamesh_mastery(){
	}

	public int Rare { get; set; }
	public int Point { get; set; }
	public int PointBonus { get; set; }
}
