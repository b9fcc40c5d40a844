/*
 * Holds one quest master row as plain properties and offers a lookup by group and level across
 * three master tables.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// m_quest table row.
/// </summary>
public class m_quest
{
	/// <summary>
	/// The four open and close condition lists start empty, so a row built here has them non-null
	/// until a setter replaces them.
	/// </summary>
	public m_quest()
	{
		QuestCloseAND = new List<int>();
		QuestCloseOR = new List<int>();
		QuestOpenAND = new List<int>();
		QuestOpenOR = new List<int>();
	}

	public int Qid { get; set; }
	public int Gid { get; set; }
	public int Lv { get; set; }
	public string GTitle { get; set; }
	public int ItemType { get; set; }
	public string QTitle { get; set; }
	public int ItemId { get; set; }
	public string Script { get; set; }
	public int Stamina { get; set; }
	public int UserExp { get; set; }
	public int PicDifficulty { get; set; }
	public int Bgm { get; set; }
	public int Difficulty { get; set; }
	public int LimitedType { get; set; }
	public int LowerLimitRank { get; set; }
	public int UpperLimitRank { get; set; }
	public string DetailText { get; set; }
	public int FullOpen { get; set; }
	public int BannerID { get; set; }
	public int ClearNumLimit { get; set; }
	public bool OneDayQuest { get; set; }
	public int CollaboID { get; set; }
	public int Priority { get; set; }
	public int Gil { get; set; }
	public int Minutes { get; set; }
	public int GilRank { get; set; }
	public int MultiPlayerNum { get; set; }
	public int MultiHateLv { get; set; }
	public int DetailBannerID { get; set; }
	public string Option { get; set; }
	/// <summary>
	/// Both limit dates are nullable and stay null unless a value is set.
	/// </summary>
	public Nullable<DateTime> LimitedEnd { get; set; }
	public Nullable<DateTime> LimitedStart { get; set; }
	public string QText { get; set; }
	public string QTextEd { get; set; }
	public List<int> QuestCloseAND { get; set; }
	public List<int> QuestCloseOR { get; set; }
	public List<int> QuestOpenAND { get; set; }
	public List<int> QuestOpenOR { get; set; }
	public int Round { get; set; }

	/// <summary>
	/// Looks a quest up by group and level in the S, R and endless tables (in that order).
	/// Returns null when none has it.
	/// </summary>
	public static m_quest findQuest(int gid, int lv)
	{
		// The array fixes the search order. A quest present in several tables is returned from the
		// first one, so a quest in both the S and endless tables comes back as the S row.
		Dictionary<int, m_quest>[] tables = { MasterData.QuestSData, MasterData.QuestRData, MasterData.QuestEndlessData };
		foreach (Dictionary<int, m_quest> table in tables)
		{
			if (table == null)
			{
				continue;
			}
			// This is a linear scan over every row. The first row matching both group and level
			// wins, and within one table that follows the dictionary's enumeration order.
			foreach (m_quest q in table.Values)
			{
				if (q.Gid == gid && q.Lv == lv)
				{
					return q;
				}
			}
		}
		return null;
	}
}
