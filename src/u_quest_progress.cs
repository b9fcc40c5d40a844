using System;

/// <summary>
/// u_quest_progress table row.
/// </summary>
public class u_quest_progress
{
	public u_quest_progress()
	{
	}

}
