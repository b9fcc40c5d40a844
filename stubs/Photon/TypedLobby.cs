// Stands in for Photon PUN's TypedLobby: the lobby a room is listed in (kept, not used locally).
public class TypedLobby
{
	public string Name;
	public LobbyType Type;

	public static readonly TypedLobby Default = new TypedLobby();

	public TypedLobby()
	{
		Name = string.Empty;
		Type = LobbyType.Default;
	}

	public TypedLobby(string name, LobbyType type)
	{
		Name = name;
		Type = type;
	}
}
