using System.Collections.Generic;

namespace PffMultiPlay
{
	/// <summary>
	/// Hate (enemy attention) per player: the weight of each action kind ("ps", "ab", "js", "dm",
	/// "dmc", "rc") and the total each player has gathered.
	/// </summary>
	public class PffmpHateManager
	{
		/// <summary> Hate level of the quest being played (m_quest.MultiHateLv), set at the start. </summary>
		public static int level;

		public Dictionary<string, int> hateAtPlayerAction = new Dictionary<string, int>();

		/// <summary> Hate gathered per player number. </summary>
		public int[] hate = new int[PffmpPhaseManager.PlayerMax];

		private PffmpPhaseManager phaseManager;

		public PffmpHateManager( PffmpPhaseManager phaseManager )
		{
			this.phaseManager = phaseManager;
		}

		/// <summary>
		/// Adds hate to a player in the battle; a player not in it (None, Disconnect or no slot)
		/// gathers none.
		/// </summary>
		public void AddHate( int player, int value )
		{
			if( player < 0 || player >= hate.Length )
			{
				return;
			}
			ePffmpPhase phase = phaseManager.GetPlayer( player ).phase;
			if( phase == ePffmpPhase.None || phase == ePffmpPhase.Disconnect )
			{
				return;
			}
			hate[player] += value;
		}
	}
}
