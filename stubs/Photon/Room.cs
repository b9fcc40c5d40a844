// Stands in for Photon PUN's Room: a client's view of the room it is in, with its members and custom properties.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room
{
	private readonly string mName;
	private readonly Hashtable mCustomProperties;
	internal readonly List<PhotonPlayer> mPlayers = new List<PhotonPlayer>();
	internal PhotonPlayer mMaster;

	internal Room(string name, Hashtable customProperties)
	{
		mName = name;
		mCustomProperties = customProperties;
	}

	public string name
	{
		get { return mName; }
	}

	public int playerCount
	{
		get { return mPlayers.Count; }
	}

	public Hashtable customProperties
	{
		get { return mCustomProperties; }
	}
}
