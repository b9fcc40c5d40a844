/// <summary>
/// Battle rule checks shared by the battle parts.
/// </summary>
public static class GameUt
{
	// Sorcery type of magic abilities (the Enemy counter codes -2 and 11..19 read it the same way).
	const int SorceryMagic = 2;

	/// <summary>
	/// Element flags of an ability in the order fire, ice, thunder, wind, earth, saint, water,
	/// dark (Attr1..Attr8).
	/// </summary>
	static int[] GetAttr(m_unit_ability ability)
	{
		return new int[] { ability.Attr1, ability.Attr2, ability.Attr3, ability.Attr4,
		                   ability.Attr5, ability.Attr6, ability.Attr7, ability.Attr8 };
	}

	/// <summary>
	/// True when ability is a magic attack of element attr, that is one an element-up (magic
	/// attack) buff of attr raises. none means a magic attack with no element.
	/// </summary>
	public static bool IsElementUp(m_unit_ability ability, Define.eCharaAttr attr)
	{
		if (ability == null || ability.SorceryType != SorceryMagic)
		{
			return false;
		}
		int[] flags = GetAttr(ability);
		int index = ElementIndex(attr);
		if (index < 0)
		{
			foreach (int f in flags)
			{
				if (f > 0)
				{
					return false;
				}
			}
			return true;
		}
		return flags[index] > 0;
	}

	/// <summary>
	/// True when leader-skill output skill (an element magic attack boost) raises ability:
	/// lo030 Fire, lo031 Blizzard, lo032 Thunder, lo033 Aero, lo034 Quake, lo061 Dia (saint),
	/// lo036 Water, lo037 Dark and lo091 Ruin (no element). Other outputs give false.
	/// </summary>
	public static bool IsLeaderSkillTarget(m_unit_ability ability, Define.eLeaderSkillOut skill)
	{
		switch (skill)
		{
		case Define.eLeaderSkillOut.lo030_Fire:		return IsElementUp(ability, Define.eCharaAttr.fire);
		case Define.eLeaderSkillOut.lo031_Blizzard:	return IsElementUp(ability, Define.eCharaAttr.ice);
		case Define.eLeaderSkillOut.lo032_Thunder:	return IsElementUp(ability, Define.eCharaAttr.thunder);
		case Define.eLeaderSkillOut.lo033_Aero:		return IsElementUp(ability, Define.eCharaAttr.wind);
		case Define.eLeaderSkillOut.lo034_Quake:	return IsElementUp(ability, Define.eCharaAttr.earth);
		case Define.eLeaderSkillOut.lo061_Dia:		return IsElementUp(ability, Define.eCharaAttr.saint);
		case Define.eLeaderSkillOut.lo036_Water:	return IsElementUp(ability, Define.eCharaAttr.water);
		case Define.eLeaderSkillOut.lo037_Dark:		return IsElementUp(ability, Define.eCharaAttr.dark);
		case Define.eLeaderSkillOut.lo091_Ruin:		return IsElementUp(ability, Define.eCharaAttr.none);
		}
		return false;
	}

	static int ElementIndex(Define.eCharaAttr attr)
	{
		switch (attr)
		{
		case Define.eCharaAttr.fire:	return 0;
		case Define.eCharaAttr.ice:		return 1;
		case Define.eCharaAttr.thunder:	return 2;
		case Define.eCharaAttr.wind:	return 3;
		case Define.eCharaAttr.earth:	return 4;
		case Define.eCharaAttr.saint:	return 5;
		case Define.eCharaAttr.water:	return 6;
		case Define.eCharaAttr.dark:	return 7;
		}
		return -1;
	}
}
