// Stands in for Photon PUN's PhotonHandler: the hidden object whose Update delivers queued callbacks and RPCs each frame.
internal class PhotonHandler : UnityEngine.MonoBehaviour
{
	private void Update()
	{
		PhotonNetwork.Dispatch();
	}
}
