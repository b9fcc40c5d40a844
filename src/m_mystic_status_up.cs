/*
 * Holds the stat bonuses one weapon gains at one additional level. getStatusUpData picks the
 * matching row from MasterData.MysticStatusUpData for a StatusUp effect, and getStatusUpString
 * turns an instance's nonzero bonuses into one display line.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// m_mystic_status_upテーブルプロパティクラス
/// </summary>
public class m_mystic_status_up {
	public m_mystic_status_up() {
	}
	/// <summary>
	/// ID
	/// </summary>
	public int Id {get; set;}
	/// <summary>
	/// 武器のNickname
	/// </summary>
	public int WeaponID {get; set;}
	/// <summary>
	/// アディショナルLv
	/// </summary>
	public int AdditionalLv {get; set;}
	/// <summary>
	/// HP
	/// </summary>
	public int Hp {get; set;}
	/// <summary>
	/// 力
	/// </summary>
	public int Str {get; set;}
	/// <summary>
	/// 知性
	/// </summary>
	public int Int {get; set;}
	/// <summary>
	/// 素早さ
	/// </summary>
	public int Agi {get; set;}
	/// <summary>
	/// 幸運
	/// </summary>
	public int Luk {get; set;}
	/// <summary>
	/// 物理防御
	/// </summary>
	public int Def {get; set;}
	/// <summary>
	/// 魔法防御
	/// </summary>
	public int Mdef {get; set;}

	/// <summary>
	/// Returns null unless additional_data has type StatusUp and some row has WeaponID equal to iid
	/// and AdditionalLv equal to its Lv; the first such row in dictionary order wins. A null
	/// additional_data throws NullReferenceException.
	/// </summary>
	public static m_mystic_status_up getStatusUpData(int iid , m_mystic_additional additional_data) {
		m_mystic_status_up ret = null;

		if(additional_data.Type == m_mystic_additional.AdditionalType.StatusUp) {
			//ステータスアップ効果
			foreach(System.Collections.Generic.KeyValuePair<int, m_mystic_status_up> data in MasterData.MysticStatusUpData) {
				if(data.Value.WeaponID == iid && data.Value.AdditionalLv == additional_data.Lv) {
					ret = data.Value;
					break;
				}
			}
		}

		return ret;
	}

	public string getStatusUpString() {
		string ret = string.Empty;

		if(Hp != 0) {
			// The format puts + before positives and - before negatives, e.g. 5 gives HP+5 and -12
			// gives HP-12; zero is skipped by the check. Each entry ends in two spaces, so a
			// non-empty result has trailing spaces.
			ret += string.Format("HP{0:+##;-##}  " , Hp);
		}
		if(Str != 0) {
			ret += string.Format("力{0:+##;-##}  " , Str);
		}
		if(Int != 0) {
			ret += string.Format("知性{0:+##;-##}  " , Int);
		}
		if(Agi != 0) {
			ret += string.Format("素早さ{0:+##;-##}  " , Agi);
		}
		if(Luk != 0) {
			ret += string.Format("幸運{0:+##;-##}  " , Luk);
		}
		if(Def != 0) {
			ret += string.Format("物理防御{0:+##;-##}  " , Def);
		}
		if(Mdef != 0) {
			ret += string.Format("魔法防御{0:+##;-##}  " , Mdef);
		}

		// Empty when every stat is zero.
		return ret;
	}
}
