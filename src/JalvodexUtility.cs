/// <summary>
/// Small helpers of the endless (mirage tower) and mail screens.
/// </summary>
public static class JalvodexUtility
{
	/// <summary>
	/// Plays the common decide sound.
	/// </summary>
	public static void PlaySE_OK()
	{
		SoundDrv.PlaySe("se1001");
	}
}
