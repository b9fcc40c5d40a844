/*
 * Defines the plate bonus kinds and a holder for one bonus: normal and bonus values, ratio text, a
 * target id and two optional date ranges. Helpers format each range as month/day text and look up
 * the target's name from master data.
 */
using System;

public partial class Menu_PlateScript : BodyMenuBase
{
	public enum PlateBonusType
	{
		/// <summary>
		/// None is the only negative member and sits outside the 0 to 10 range of the real kinds.
		/// </summary>
		None = -1,
		Mog = 0,
		MogDaily = 1,
		MogChain = 2,
		MogChainDaily = 3,
		ExaMog = 4,
		ExaMogChain = 5,
		AdvMog = 6,
		AdvMogChain = 7,
		MogAllGold = 8,
		MogChaos = 9,
		NewMogAllGold = 10
	}

	public class MogBonus
	{
		public int Normal
		{
			get;
			set;
		}

		public int Bonus
		{
			get;
			set;
		}

		public string RatioStr
		{
			get;
			set;
		}

		public int Iid
		{
			get;
			set;
		}

		public DateTime? Start
		{
			get;
			set;
		}

		public DateTime? End
		{
			get;
			set;
		}

		public DateTime? BonusStart
		{
			get;
			set;
		}

		public DateTime? BonusEnd
		{
			get;
			set;
		}

		/// <summary>
		/// Returns an empty string unless both Start and End are set; year and time are dropped, so
		/// 5 March to 2 April gives "3/5～4/2".
		/// </summary>
		public string getNormalDateString()
		{
			string result = string.Empty;
			if (Start.HasValue && End.HasValue)
			{
				result = $"{Start.Value.Month}/{Start.Value.Day}～{End.Value.Month}/{End.Value.Day}";
			}
			return result;
		}

		/// <summary>
		/// Same format as getNormalDateString, built from the bonus period instead.
		/// </summary>
		public string getBonusDateString()
		{
			string result = string.Empty;
			if (BonusStart.HasValue && BonusEnd.HasValue)
			{
				result = $"{BonusStart.Value.Month}/{BonusStart.Value.Day}～{BonusEnd.Value.Month}/{BonusEnd.Value.Day}";
			}
			return result;
		}

		public string getTargetName()
		{
			// Iid is the key into MasterData.UnitStockData.
			return MasterData.UnitStockData[Iid].Name;
		}
	}
}
