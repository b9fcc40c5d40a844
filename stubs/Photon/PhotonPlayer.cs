// Stands in for Photon PUN's PhotonPlayer: one member of the local room.
public class PhotonPlayer
{
	private int mId;

	public PhotonPlayer(int id)
	{
		mId = id;
	}

	/// <summary>Actor number in the room (1 = this process's own player, then the extra local players); -1 outside a room.</summary>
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
