namespace PffMultiPlay
{
	/// <summary>
	/// The alliance's shared values: total HP of the parties (sent by the master) and the memento
	/// multipliers; a multiplier of 1 means the master bonus applies.
	/// </summary>
	public class PffmpAllianceManager
	{
		public int hp;
		public float powMul = 1f;
		public float wisMul = 1f;
		public float prayMul = 1f;
		public float defMul = 1f;

		private PffmpPhaseManager phaseManager;

		public PffmpAllianceManager( PffmpPhaseManager phaseManager )
		{
			this.phaseManager = phaseManager;
		}
	}
}
