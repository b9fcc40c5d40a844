/*
 * Holds one party row: an id, a leader index and per-slot lists of character ids, equipment id
 * lists and support ids; slot lookups return an empty string rather than throwing or giving null.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// u_user_party table row.
/// </summary>
public class u_user_party
{
	public u_user_party()
	{
		chara = new List<string>();
		equip = new List<List<string>>();
		support = new List<string>();
	}

	public int LeaderIndex { get; set; }
	public int Pid { get; set; }
	public List<string> chara { get; set; }
	public List<List<string>> equip { get; set; }
	public List<string> support { get; set; }

	/// <summary>Members per party.</summary>
	public const int MemberMax = 4;

	// スロットのキャラID (empty for an empty or missing slot).
	public string getPartySlotCharacterID(int index)
	{
		if (chara == null || index < 0 || index >= chara.Count)
		{
			return string.Empty;
		}
		return chara[index] ?? string.Empty;
	}

	/// <summary>
	/// Same rule as the character lookup: a null list, an index outside 0..Count-1 or a null entry
	/// all give an empty string.
	/// </summary>
	public string getPartySlotSupportID(int index)
	{
		if (support == null || index < 0 || index >= support.Count)
		{
			return string.Empty;
		}
		return support[index] ?? string.Empty;
	}
}
