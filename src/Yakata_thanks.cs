/// <summary>
/// Asks the server for the address of the mission's thanks page; opening it clears the mission.
/// </summary>
public class Yakata_thanks : Yakata_review
{
	protected override string path { get { return "yakata/thanks"; } }

	protected override void finish(string url)
	{
		mMenu.finishSQMKCheck(url);
	}
}
