
/// <summary>
/// Unit master constants. CharacterKind: values of m_unit_character.Kind (cosmos memoria 3 as in
/// PlayerChara.IsCosmosMemoria, exa aura memoria 6 as in IsExaAuraMemoria, 2 the kind whose premium
/// skill texts all show, as in LeaderSkillWindow).
/// </summary>
public static class Unit
{
	public static class CharacterKind
	{
		public const int PICKUP = 2;
		public const int KEY = 3;
		public const int PREMIUM = 6;
	}
}
