// Stands in for Photon PUN's DisconnectCause: the causes the loopback stand-in reports.
public enum DisconnectCause
{
	/// <summary>No process serves the port (OnFailedToConnectToPhoton).</summary>
	ExceptionOnConnect = 1023,
	/// <summary>The serving process closed the connection (OnConnectionFail).</summary>
	DisconnectByServer = 1041
}
