// Stands in for Photon PUN's PhotonPlayer: one member of the room.
public class PhotonPlayer
{
	private int mId;

	public PhotonPlayer(int id)
	{
		mId = id;
	}

	/// <summary>Actor number in the room (1 = its first player, then in the order they joined); -1 outside a room.</summary>
	public int ID
	{
		get { return mId; }
		internal set { mId = value; }
	}

	public override string ToString()
	{
		return "#" + mId.ToString("00");
	}
}
