/// <summary>
/// Holds a single settable Cid value; the constructor does nothing.
/// </summary>
public class m_endless_series_bonus
{
	public m_endless_series_bonus()
	{}

	public int Cid{ get; set; }
}
