using System.Collections.Generic;

namespace PffMultiPlay
{
	/// <summary>
	/// Shared multiplay state: the player number (0, 1, ...) of each Photon player id, filled by
	/// the matching scenes and read by PffmpManager.
	/// </summary>
	public class PffmpDefine
	{
		public static Dictionary<string, int> PlayerIDs;
	}
}
