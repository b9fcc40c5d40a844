// Stands in for Photon PUN's PhotonTargets: who runs an RPC (see PhotonNetwork for the local rules).
public enum PhotonTargets
{
	All,
	Others,
	MasterClient,
	AllBuffered,
	OthersBuffered,
	AllViaServer,
	AllBufferedViaServer
}
