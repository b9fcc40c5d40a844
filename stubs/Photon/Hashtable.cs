// Stands in for the Photon client library's Hashtable (ExitGames.Client.Photon).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
	}
}
