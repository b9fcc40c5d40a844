/// <summary>
/// Holds break-gauge tuning: a start rate, float break time and down speed, and integer bonus
/// values.
/// </summary>
public class m_battle_break_gauge
{
	public int Id { get; set; }
	public int StartRate { get; set; }
	public float BreakTime { get; set; }
	public float DownSpeed { get; set; }
	public int MagicBonus { get; set; }
	public int HealBonus { get; set; }
	public int SummonBonus { get; set; }
	public int SummonInt { get; set; }
}
