using System;
using System.Collections.Generic;

/// <summary>
/// One owned plate (picross puzzle) of the user, kept in MenuCommon.PlateDataDict by DispId.
/// Built from a "pictlogica" entry of a server reply (pid, record, status, perfect, last_play);
/// number and title come from the master m_pictlogica.
/// </summary>
public class PlateData
{
	/// <summary>Puzzle id (m_pictlogica.Id, the same number as the memoria's cid).</summary>
	public int PictId { get; set; }
	public int DispId { get; set; }
	public string PlateName { get; set; }
	public bool IsClear { get; set; }
	public bool IsPerfect { get; set; }
	/// <summary>Best clear time in seconds; -1 before the first clear.</summary>
	public int ClearRecord { get; set; }
	/// <summary>Time of the last play; a reward can be harvested again HarvestInterval after it.</summary>
	public DateTime LastPlay { get; set; }

	public PlateData()
	{
		PlateName = string.Empty;
		ClearRecord = -1;
		LastPlay = DateTime.MinValue;
	}

	public PlateData(Dictionary<string, object> data) : this()
	{
		PictId = Convert.ToInt32(data.ContainsKey("pid") ? data["pid"] : data["id"]);
		if (data.ContainsKey("record") && data["record"] != null)
		{
			ClearRecord = Convert.ToInt32(data["record"]);
		}
		if (data.ContainsKey("status") && data["status"] != null)
		{
			IsClear = Convert.ToInt32(data["status"]) == 1;
		}
		if (data.ContainsKey("perfect") && data["perfect"] != null)
		{
			IsPerfect = Convert.ToInt32(data["perfect"]) == 1;
		}
		if (data.ContainsKey("last_play") && data["last_play"] != null)
		{
			DateTime last_play;
			if (DateTime.TryParse(Convert.ToString(data["last_play"]), out last_play))
			{
				LastPlay = last_play;
			}
		}

		DispId = PictId;
		if (MasterData.PictlogicaData != null && MasterData.PictlogicaData.ContainsKey(PictId))
		{
			m_pictlogica pict = MasterData.PictlogicaData[PictId];
			DispId = pict.DispId;
			PlateName = pict.Title;
		}
		if (data.ContainsKey("disp_id") && data["disp_id"] != null)
		{
			DispId = Convert.ToInt32(data["disp_id"]);
		}
	}

	/// <summary>Whether the reward can be harvested: HarvestInterval has passed since the last play.</summary>
	public bool isHervest()
	{
		return LastPlay.AddSeconds(MenuCommon.UserCore.HarvestInterval) < DateTime.Now;
	}
}
