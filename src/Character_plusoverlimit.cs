/// <summary>
/// Master chocobo: raises the plus limit of target_id with the chocobo materials; like plus
/// fusion, with its own effect.
/// </summary>
public class Character_plusoverlimit : Character_plusfusion
{
	protected override string url { get { return "character/plus_overlimit"; } }

	protected override void finish(Menu_PartyScript party_menu)
	{
		party_menu.finishPlusFusionOverLimitServer();
	}
}
