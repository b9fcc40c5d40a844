namespace PffMultiPlay
{
	/// <summary>
	/// One queued player action: queue id, owner (player number), memoria and action kind.
	/// </summary>
	public class PffmpPlayerAction
	{
		public int Id;
		public int Owner;
		public int Memoria;
		public ePffmpAction Action;

		public void SetAll( int id, int owner, int memoria, ePffmpAction action )
		{
			Id = id;
			Owner = owner;
			Memoria = memoria;
			Action = action;
		}
	}
}
