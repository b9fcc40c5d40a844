using System.Collections.Generic;

/// <summary>
/// Tables and kinds of MasterData that the other pieces do not declare.
/// </summary>
public partial class MasterData
{
	static Dictionary<int, m_prize> prizeData = null; public static Dictionary<int, m_prize> PrizeData { get { return prizeData; } set { prizeData = value; } }
	static List<m_login_bonus> loginBonusData = null; public static List<m_login_bonus> LoginBonusData { get { return loginBonusData; } set { loginBonusData = value; } }

	// 所持アイテムの種類 (u_item.Kind)
	public enum ItemKind
	{
		Weapon = 0,		// 武器
		Equip = 1,		// 装飾品
		Ability = 2,	// アビリティ
		Material = 3,	// 素材
	}

	// 武器の種類 (絞り込み用); Invalid means every weapon.
	public enum WeaponType
	{
		Invalid = -1,
	}

	// 魔法の種類 (m_unit_ability.SorceryType)
	public enum SorceryType
	{
		None = 0,
		White = 1,	// 白魔法
		Black = 2,	// 黒魔法
		Beast = 3,	// 召喚
	}
}
