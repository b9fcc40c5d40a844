// Stands in for Photon PUN's RoomOptions: the settings a created room takes over.
public class RoomOptions
{
	/// <summary>0 = no limit.</summary>
	public byte MaxPlayers;
	public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
}
