/// <summary>プれイヤーレベルデータ.</summary>
public class m_player_lv
{
	public m_player_lv()
	{ }

	/// <summary>
	/// Lv, Exp and UpStamina are plain settable values with no checks.
	/// </summary>
	public int Lv{ get; set;}
	public int Exp{ get; set;}
	public int UpStamina{ get; set;}
}
