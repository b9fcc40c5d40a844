using System;

/// <summary>
/// m_quest_news table row.
/// </summary>
public class m_quest_news
{
	public m_quest_news()
	{
	}

}
