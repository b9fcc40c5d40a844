using System.Collections.Generic;

namespace PffMultiPlay
{
	/// <summary>
	/// The action queues every client keeps in step through PffmpManager's RPCs: PlayerA (puzzle
	/// and prayer), PlayerB (enemy phases), PlayerC (player action), Exec (handed out) and Enemy.
	/// </summary>
	public class PffmpQueueManager
	{
		public List<PffmpPlayerAction> queuePlayerA = new List<PffmpPlayerAction>();
		public List<PffmpPlayerAction> queuePlayerB = new List<PffmpPlayerAction>();
		public List<PffmpPlayerAction> queuePlayerC = new List<PffmpPlayerAction>();
		public List<PffmpPlayerAction> queueExec = new List<PffmpPlayerAction>();
		public List<PffmpEnemyAction> queueEnemy = new List<PffmpEnemyAction>();
	}
}
