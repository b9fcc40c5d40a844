/// <summary>
/// Asks for picross achievements reached since the last look and shows the reply's "message" when
/// there is one, as Info_itemachieve does for items.
/// </summary>
public class Info_pictlogicaachieve : Info_itemachieve
{
	protected override string path { get { return "info/pictlogica_achieve"; } }
}
