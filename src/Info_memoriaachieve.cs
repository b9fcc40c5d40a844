/// <summary>
/// Asks for memoria collection achievements reached since the last look and shows the reply's
/// "message" when there is one, as Info_itemachieve does for items.
/// </summary>
public class Info_memoriaachieve : Info_itemachieve
{
	protected override string path { get { return "info/memoria_achieve"; } }
}
