/*
 * Holds a character's inheritable job skills as a SkillSet list of skill id and rate pairs, parsed
 * from string arrays or DataRows. Parsing needs MasterData.UnitJobSkillData filled first, because
 * ids it lacks are left out. The raw first three id and rate columns are kept apart so the normal
 * or legend INSERT statement can be rebuilt. getInheritanceData prefers legend data for a given
 * rare over normal data, Merge combines two records with the same Id, and skill_set turns a rate
 * into a level, label and icon name.
 */
using System;
using System.Data;
using System.Collections.Generic;

/// <summary>
/// 海外専用ジョブスキル
/// </summary>
public class m_premium_inheritance {
	/// <summary>
	/// Raw column values read only by the genInsertQuery methods; rare stays 0 for normal array
	/// input and for DataRows without a rare column.
	/// </summary>
	private int rare;
	private string skill1_id;
	private float skill1_rate;
	private string skill2_id;
	private float skill2_rate;
	private string skill3_id;
	private float skill3_rate;

	/// <summary>
	/// Leaves Id at 0 with an empty SkillSet; Merge builds its result from this.
	/// </summary>
	public m_premium_inheritance() {
		// スキルセットの生成
		SkillSet = new List<skill_set>();
	}

	/// <summary>
	/// Normal rows are id, then id-list and rate pairs from index 1; legend rows put rare at index
	/// 1, so pairs start at index 2.
	/// </summary>
	public m_premium_inheritance(string[] record , bool is_legend) {
		// スキルセットの生成
		SkillSet = new List<skill_set>();

		Id = Convert.ToInt32(record[0]);
		if(is_legend == false) {
			// Runs while the pair's id column exists; e.g. a 7-entry row reads ids at 1, 3, 5 and
			// rates at 2, 4, 6. The record must have odd length, id plus whole pairs, or the last
			// rate read runs past the end.
			for(int i = 0;record.Length > ((i * 2) + 1);++i) {
				skill_set set;
				// スキルセットの生成
				set = new skill_set();

				string id = Convert.ToString(record[(i * 2) + 1]);
				decimal rate = Convert.ToDecimal(record[(i * 2) + 1 + 1]);
				// A cell may list several comma-separated ids; each one found in
				// MasterData.UnitJobSkillData is added with the cell's rate, e.g. 10,11 at 0.5
				// adds two entries. A non-numeric piece throws FormatException. skill_set is a
				// struct, so each Add stores a copy and reusing set leaves earlier entries
				// unchanged.
				string[] work = id.Split(new string[] {","} , StringSplitOptions.RemoveEmptyEntries);
				foreach(string val in work) {
					int skill = Convert.ToInt32(val);
					if(MasterData.UnitJobSkillData.ContainsKey(skill) == true) {
						set.SkillID = skill;
						set.Rate = rate;
						SkillSet.Add(set);
					}
				}
			}
			// The raw columns are reread as strings and floats; this needs at least seven entries
			// however many pairs there are.
			skill1_id = Convert.ToString(record[1]);
			skill1_rate = Convert.ToSingle(record[2]);
			skill2_id = Convert.ToString(record[3]);
			skill2_rate = Convert.ToSingle(record[4]);
			skill3_id = Convert.ToString(record[5]);
			skill3_rate = Convert.ToSingle(record[6]);
		} else {
			// Same pairing shifted by one: an 8-entry row reads ids at 2, 4, 6 and rates at 3, 5,
			// 7.
			for(int i = 0;record.Length > ((i * 2) + 2);++i) {
				skill_set set;
				// スキルセットの生成
				set = new skill_set();

				string id = Convert.ToString(record[(i * 2) + 2]);
				decimal rate = Convert.ToDecimal(record[(i * 2) + 2 + 1]);
				string[] work = id.Split(new string[] {","} , StringSplitOptions.RemoveEmptyEntries);
				foreach(string val in work) {
					int skill = Convert.ToInt32(val);
					if(MasterData.UnitJobSkillData.ContainsKey(skill) == true) {
						set.SkillID = skill;
						set.Rate = rate;
						SkillSet.Add(set);
					}
				}
			}
			// rare comes from index 1 and is written back only by genInsertQuery_Legend.
			rare = Convert.ToInt32(record[1]);
			skill1_id = Convert.ToString(record[2]);
			skill1_rate = Convert.ToSingle(record[3]);
			skill2_id = Convert.ToString(record[4]);
			skill2_rate = Convert.ToSingle(record[5]);
			skill3_id = Convert.ToString(record[6]);
			skill3_rate = Convert.ToSingle(record[7]);
		}
	}

	public m_premium_inheritance(DataRow record) {
		// スキルセットの生成
		SkillSet = new List<skill_set>();

		Id = Convert.ToInt32(record["id"]);
		// Walks skill1_id, skill2_id and so on until a column is missing; each needs a matching
		// skillN_rate column. The fixed reads below still require columns skill1 to skill3.
		for(int i = 1;record.Table.Columns.Contains(string.Format("skill{0}_id" , i)) == true;++i) {
			skill_set set;
			// スキルセットの生成
			set = new skill_set();

			string id = Convert.ToString(record[string.Format("skill{0}_id" , i)]);
			decimal rate = Convert.ToDecimal(record[string.Format("skill{0}_rate" , i)]);
			string[] work = id.Split(new string[] {","} , StringSplitOptions.RemoveEmptyEntries);
			foreach(string val in work) {
				int skill = Convert.ToInt32(val);
				if(MasterData.UnitJobSkillData.ContainsKey(skill) == true) {
					set.SkillID = skill;
					set.Rate = rate;
					SkillSet.Add(set);
				}
			}
		}
		rare = (record.Table.Columns.Contains("rare") == true ? Convert.ToInt32(record["rare"]) : 0);
		skill1_id = Convert.ToString(record["skill1_id"]);
		skill1_rate = Convert.ToSingle(record["skill1_rate"]);
		skill2_id = Convert.ToString(record["skill2_id"]);
		skill2_rate = Convert.ToSingle(record["skill2_rate"]);
		skill3_id = Convert.ToString(record["skill3_id"]);
		skill3_rate = Convert.ToSingle(record["skill3_rate"]);
	}
	/// <summary>
	/// ID
	/// </summary>
	public int Id {get; set;}
	/// <summary>
	/// 継承スキルセット
	/// </summary>
	public List<skill_set> SkillSet {get; set;}

	/// <summary>
	/// キャラクターIDからジョブスキルデータを取得する
	/// </summary>
	public static m_premium_inheritance getInheritanceData(int cid , int rare) {
		m_premium_inheritance ret = null;

		// Legend data is a per-character dictionary keyed by rare; a hit there wins, otherwise the
		// normal entry for cid is used, and null is returned when neither exists. E.g. cid 5 with
		// legend rares {6} and rare 5 falls back to normal data.
		if(MasterData.PremiumInheritanceLegendData.ContainsKey(cid) == true && MasterData.PremiumInheritanceLegendData[cid].ContainsKey(rare) == true) {
			ret = MasterData.PremiumInheritanceLegendData[cid][rare];
		}
		if(ret == null) {
			if(MasterData.PremiumInheritanceData.ContainsKey(cid) == true) {
				ret = MasterData.PremiumInheritanceData[cid];
			}
		}

		return ret;
	}

    /// <summary>
    /// アビリティIDが継承可能かを判定する
    /// </summary>    
    public bool isPossibleInheritance(int skill_id){
	// True as soon as any listed skill is of the same kind as skill_id by
	// m_unit_job_skill.isSameKind; an empty SkillSet gives false.
	foreach(skill_set skill in SkillSet) {
	    if(m_unit_job_skill.isSameKind(skill.SkillID , skill_id) == true) {
		return true;
	    }
	}
	return false;
    }
    /// <summary>
    /// 継承データのマージ
    /// </summary>    
	public static m_premium_inheritance Merge(m_premium_inheritance target1 , m_premium_inheritance target2) {
		// Returns null when the Ids differ. Otherwise target1's entries come first in order, then
		// each target2 entry whose SkillID is not yet present, so a shared id keeps target1's
		// rate; e.g. {1:0.8, 2:0.5} and {2:0.2, 3:0.4} give {1:0.8, 2:0.5, 3:0.4}. The check runs
		// against the growing result, so repeats inside target2 also keep only the first. The
		// result's raw columns stay unset, so its INSERT text has empty ids and zero rates.
		m_premium_inheritance ret = null;

		if(target1.Id == target2.Id) {
			ret = new m_premium_inheritance() {Id = target1.Id};

			ret.SkillSet = new List<m_premium_inheritance.skill_set>(target1.SkillSet);
			foreach(var skill in target2.SkillSet) {
				bool is_check = false;
				foreach(var data in ret.SkillSet) {
					if(skill.SkillID == data.SkillID) {
						is_check = true;
						break;
					}
				}
				if(is_check == false) {
					ret.SkillSet.Add(skill);
				}
			}
		}

		return ret;
	}

	//通常版sql
	public string genInsertQuery_Normal() {
		// Writes the raw columns, not SkillSet, so ids dropped during parsing are still written;
		// every value is quoted.
		return string.Format("INSERT INTO `m_premium_inheritance` ( `id`,`skill1_id`,`skill1_rate`,`skill2_id`,`skill2_rate`,`skill3_id`,`skill3_rate` ) VALUES ( '{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}' )",
		                     Id , skill1_id , skill1_rate , skill2_id , skill2_rate , skill3_id , skill3_rate);
	}
	//レジェンド版sql
	public string genInsertQuery_Legend() {
		// Same as the normal form with rare placed after id.
		return string.Format("INSERT INTO `m_premium_inheritance_legend` ( `id`,`rare`,`skill1_id`,`skill1_rate`,`skill2_id`,`skill2_rate`,`skill3_id`,`skill3_rate` ) VALUES ( '{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}' )",
		                     Id , rare , skill1_id , skill1_rate , skill2_id , skill2_rate , skill3_id , skill3_rate);
	}

	/// <summary>
	/// レジェンド継承データ全体のキャラクター数を取得する
	/// </summary>    
	public static int allLegendDataCount() {
		// Sums the number of rare entries across characters, so one character with three rares
		// adds three; returns 0 when the legend table is null.
		int ret = 0;

		if(MasterData.PremiumInheritanceLegendData != null) {
			foreach(var val in MasterData.PremiumInheritanceLegendData) {
				ret += val.Value.Count;
			}
		}

		return ret;
	}

	/// <summary>
	/// スキルセット構造体
	/// </summary>
	public struct skill_set {
		// アビリティID
		public int SkillID {get; set;}

		// 継承レート
		public decimal Rate {get; set;}

		/// <summary>
		/// レートレベルを取得する
		/// </summary>
		public int getRateLevel() {
			// Bands are open at the top: rate 0.8 gives 0, exactly 0.7 gives 1, exactly 0.3 or
			// less gives 2.
			if(this.Rate > 0.7M) {
				return 0;
			} else if(this.Rate > 0.3M) {
				return 1;
			} else {
				return 2;
			}
		}

		/// <summary>
		/// レートレベルの文字列を取得する
		/// </summary>
		public string getRateString() {
			// Uses the same thresholds as getRateLevel, so level 0 pairs with 高, 1 with 中 and 2
			// with 低.
			if(this.Rate > 0.7M) {
				return "高";
			} else if(this.Rate > 0.3M) {
				return "中";
			} else {
				return "低";
			}
		}

		/// <summary>
		/// レートアイコンを取得する
		/// </summary>
		public string getIcon() {
			// Level 0, a rate above 0.7, returns lowIcon, level 1 midIcon and level 2 highIcon, so
			// the icon name's numeric suffix equals the level.
			switch(this.getRateLevel()) {
			case 0:
				return lowIcon;
			case 1:
				return midIcon;
			case 2:
				return highIcon;
			default:
				break;
			}
			return lowIcon;
		}

		/// <summary>
		/// Fixed resource names shared by every skill_set.
		/// </summary>
		private static readonly string lowIcon = "Menu_JobSkillIcon_0";
		private static readonly string midIcon = "Menu_JobSkillIcon_1";
		private static readonly string highIcon = "Menu_JobSkillIcon_2";
	}
}
