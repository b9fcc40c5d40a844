// Stands in for Photon PUN's Extensions helper class (the member the game calls).
public static class Extensions
{
	public static bool Contains(this int[] target, int nr)
	{
		if (target == null)
		{
			return false;
		}
		for (int index = 0; index < target.Length; index++)
		{
			if (target[index] == nr)
			{
				return true;
			}
		}
		return false;
	}
}
