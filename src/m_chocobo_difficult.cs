/// <summary>
/// Holds a difficulty with its names, a StartFloor to EndFloor range and a useEp value.
/// </summary>
public class m_chocobo_difficult
{
	public int Difficult { get; set; }
	public string Name { get; set; }
	public int StartFloor { get; set; }
	public int EndFloor { get; set; }
	public int useEp { get; set; }
	public string DifficultName { get; set;}
}
