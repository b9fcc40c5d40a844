namespace PffMultiPlay
{
	/// <summary>
	/// Per-player phase state (player numbers 0 to 3), the client holding the turn and the
	/// exec/error flags, as every client sees them.
	/// </summary>
	public class PffmpPhaseManager
	{
		public const int PlayerMax = 4;

		public class PffmpPlayer
		{
			public ePffmpPhase phase = ePffmpPhase.None;
			public bool isPhaseEnd;
			public bool isExistence;
			public Define.eMemento memento;
			public int hp;
			public string userName;
			public int[] cids;
		}

		private PffmpPlayer[] mPlayer;
		private bool[] mJoined;

		/// <summary> 計算主体 (-1 = nobody) </summary>
		public int activeClient = -1;
		public bool isExec;
		public bool isError;

		// Answers for a player number outside 0..3 (-1 outside a room or before the slot map).
		private PffmpPlayer noPlayer = new PffmpPlayer();

		public PffmpPhaseManager()
		{
			mPlayer = new PffmpPlayer[PlayerMax];
			mJoined = new bool[PlayerMax];
			for( int n = 0; n < PlayerMax; n++ )
			{
				mPlayer[n] = new PffmpPlayer();
			}
		}

		/// <summary>
		/// Every slot; those no player of the room has held stay None and are left out of the
		/// phase checks.
		/// </summary>
		public PffmpPlayer[] player
		{
			get
			{
				JoinPlayers();
				return mPlayer;
			}
		}

		public PffmpPlayer GetPlayer( int playerID )
		{
			JoinPlayers();
			if( playerID < 0 || playerID >= PlayerMax )
			{
				noPlayer.phase = ePffmpPhase.None;
				noPlayer.isPhaseEnd = false;
				return noPlayer;
			}
			return mPlayer[playerID];
		}

		/// <summary>
		/// A slot enters the battle at Awake once a player holds it in the room's slot map
		/// (PffmpDefine.PlayerIDs, shared by the master).
		/// </summary>
		private void JoinPlayers()
		{
			if( PffmpDefine.PlayerIDs == null )
			{
				return;
			}
			foreach( int n in PffmpDefine.PlayerIDs.Values )
			{
				if( n >= 0 && n < PlayerMax && !mJoined[n] )
				{
					mJoined[n] = true;
					if( mPlayer[n].phase == ePffmpPhase.None )
					{
						mPlayer[n].phase = ePffmpPhase.Awake;
					}
				}
			}
		}
	}
}
