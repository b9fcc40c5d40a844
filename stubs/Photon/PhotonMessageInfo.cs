// Stands in for Photon PUN's PhotonMessageInfo: handed to an RPC method whose last parameter asks for it.
public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;
	public readonly double timestamp;

	public PhotonMessageInfo(PhotonPlayer player, double time, PhotonView view)
	{
		sender = player;
		timestamp = time;
		photonView = view;
	}
}
