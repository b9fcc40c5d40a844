/// <summary>
/// Collaboration events: the error codes of their server replies.
/// </summary>
public static class Collaboration_information
{
	public enum CollaboErrorCode
	{
		// The event has ended (or does not exist).
		NoEvent = 1,
	}
}
