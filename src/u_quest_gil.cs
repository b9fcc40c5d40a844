using System;

/// <summary>
/// u_quest_gil table row.
/// </summary>
public class u_quest_gil
{
	public u_quest_gil()
	{
	}

}
