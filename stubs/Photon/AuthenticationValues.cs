// Stands in for Photon PUN's AuthenticationValues: kept as given; the local stand-in checks nothing.
public class AuthenticationValues
{
	public CustomAuthenticationType AuthType = CustomAuthenticationType.Custom;
	public string AuthGetParameters = string.Empty;

	public void AddAuthParameter(string key, string value)
	{
		string ampersand = string.IsNullOrEmpty(AuthGetParameters) ? string.Empty : "&";
		AuthGetParameters = string.Format("{0}{1}{2}={3}", AuthGetParameters, ampersand, System.Uri.EscapeDataString(key), System.Uri.EscapeDataString(value ?? string.Empty));
	}
}
