/// <summary>
/// Guest plate tap guard: set while a guest choice (or the expired-guest dialog) is being handled,
/// so further taps wait until it is cleared.
/// </summary>
public static class LongtapGuest
{
	public static bool AlreadyChanged = false;
}
