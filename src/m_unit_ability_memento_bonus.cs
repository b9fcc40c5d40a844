/*
 * Holds one memento bonus row: an id, an Iid and a Memento value, followed by stat, damage and
 * rate bonuses. Most of these are ints, while WhiteMul, BlackMul, SummonMul and StrMul are floats;
 * the row has no behaviour beyond its properties.
 */
using System;

/// <summary>
/// m_unit_ability_memento_bonus table row.
/// </summary>
public class m_unit_ability_memento_bonus
{
	public m_unit_ability_memento_bonus()
	{
	}

	public int Id { get; set; }
	public int Iid { get; set; }
	public int Memento { get; set; }
	public int Inte { get; set; }
	public int Str { get; set; }
	public int Agi { get; set; }
	public int DamageUp { get; set; }
	public int DamageDown { get; set; }
	public int Luk { get; set; }
	public int Def { get; set; }
	public float WhiteMul { get; set; }
	public int WhiteStar { get; set; }
	public float BlackMul { get; set; }
	public float SummonMul { get; set; }
	public int Evasion { get; set; }
	public int PhysicalUp { get; set; }
	public int MagicUp { get; set; }
	public float StrMul { get; set; }
	public int HealRate { get; set; }
	public int Limit { get; set; }
	public int Mdef { get; set; }
	public int Critical { get; set; }
}
