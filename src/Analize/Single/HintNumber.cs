namespace Analize.Single
{
	/// <summary>
	/// One hint number. num 0 is an empty slot. isFix is set once the number's cells are settled.
	/// </summary>
	public class HintNumber
	{
		public int num;
		public bool isFix;

		public HintNumber(int num)
		{
			this.num = num;
		}
	}
}
