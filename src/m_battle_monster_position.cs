/// <summary>
/// Holds an Id with integer PosX and PosY values; no logic.
/// </summary>
public class m_battle_monster_position
{
	public int Id { get; set; }
	public int PosX { get; set; }
	public int PosY { get; set; }
}
