/// <summary>
/// Holds one asset record: id, Os and version numbers, location, day and name strings, integer
/// FirstLoading and Valid values, and two timestamps.
/// </summary>
public class m_asset
{
	public int Id { get; set; }
	public int Os { get; set; }
	public int AssetVersion { get; set; }
	public string AssetRocation { get; set; }
	public string AssetDay { get; set; }
	public string AssetName { get; set; }
	public int FirstLoading { get; set; }
	public int Valid { get; set; }
	public System.DateTime RegDate { get; set; }
	public System.DateTime UpdDate { get; set; }
}
