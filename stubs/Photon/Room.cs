// Stands in for Photon PUN's Room: a room held in this process, with its members and custom properties.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room
{
	private readonly string mName;
	private readonly int mMaxPlayers;
	private readonly Hashtable mCustomProperties = new Hashtable();
	internal readonly List<PhotonPlayer> mPlayers = new List<PhotonPlayer>();
	internal PhotonPlayer mMaster;

	internal Room(string name, RoomOptions options)
	{
		mName = name;
		mMaxPlayers = options != null ? options.MaxPlayers : 0;
		if (options != null && options.CustomRoomProperties != null)
		{
			foreach (KeyValuePair<object, object> kv in options.CustomRoomProperties)
			{
				mCustomProperties[kv.Key] = kv.Value;
			}
		}
	}

	public string name
	{
		get { return mName; }
	}

	public int playerCount
	{
		get { return mPlayers.Count; }
	}

	/// <summary>0 = no limit.</summary>
	public int maxPlayers
	{
		get { return mMaxPlayers; }
	}

	public Hashtable customProperties
	{
		get { return mCustomProperties; }
	}

	/// <summary>Merges the given properties (a null value removes the key), then calls OnPhotonCustomRoomPropertiesChanged.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null)
		{
			return;
		}
		foreach (KeyValuePair<object, object> kv in propertiesToSet)
		{
			if (kv.Value == null)
			{
				mCustomProperties.Remove(kv.Key);
			}
			else
			{
				mCustomProperties[kv.Key] = kv.Value;
			}
		}
		PhotonNetwork.QueueCallback("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
	}
}
