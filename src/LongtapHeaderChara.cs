/// <summary>
/// Long tap of a header character; switched off with the footer while the footer mask is up.
/// </summary>
public class LongtapHeaderChara : LongtapButton
{
}
