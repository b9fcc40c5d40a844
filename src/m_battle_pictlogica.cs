/// <summary>
/// Holds per-Id pictlogica battle settings as integers: a ScoreMin to ScoreMax range plus line,
/// rate and other tuning values.
/// </summary>
public class m_battle_pictlogica
{
	public int Id { get; set; }
	public int NuriNum { get; set; }
	public int ScoreMin { get; set; }
	public int ScoreMax { get; set; }
	public int RandomLine { get; set; }
	public int CornerLine { get; set; }
	public int BatuLineRate { get; set; }
	public int FeverRate { get; set; }
	public int Stary { get; set; }
	public int IgnoreBatu { get; set; }
}
