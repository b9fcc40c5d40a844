/// <summary>
/// Holds a battle message's text with integer stop, wait and frame settings.
/// </summary>
public class m_battle_msg
{
	public int Id { get; set; }
	public string Text { get; set; }
	public int ProcStop { get; set; }
	public int InputWait { get; set; }
	public int DispFrame { get; set; }
	public int StartWait { get; set; }
}
