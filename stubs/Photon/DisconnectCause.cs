// Stands in for Photon PUN's DisconnectCause: the local stand-in never fails, so it reports no cause.
public enum DisconnectCause
{
}
