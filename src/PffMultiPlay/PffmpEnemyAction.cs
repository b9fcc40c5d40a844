namespace PffMultiPlay
{
	/// <summary>
	/// One queued enemy action: queue id, the player it is handed to, and the enemy.
	/// </summary>
	public class PffmpEnemyAction
	{
		public int Id;
		public int Target;
		public int EnemyID;

		public void SetAll( int id, int target, int enemyID )
		{
			Id = id;
			Target = target;
			EnemyID = enemyID;
		}
	}
}
