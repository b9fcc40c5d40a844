/*
 * Holds one quest mission row: an id, a Gid, a level, a daily flag and a reward given as an item
 * type plus an id.
 */
using System;

/// <summary>
/// m_quest_mission table row.
/// </summary>
public class m_quest_mission
{
	public m_quest_mission()
	{
	}

	public string Id { get; set; }
	public int Gid { get; set; }
	public int Lv { get; set; }
	public bool IsDaily { get; set; }
	public Define.eItemType RewardType { get; set; }
	public int RewardId { get; set; }
}
