// Stands in for Photon PUN's LobbyType.
public enum LobbyType : byte
{
	Default = 0
}
