// Stands in for Photon PUN's CustomAuthenticationType.
public enum CustomAuthenticationType : byte
{
	Custom = 0
}
