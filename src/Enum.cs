/// <summary>
/// The game's own enums that several classes share; the code writes System.Enum where .NET's is meant.
/// </summary>
public class Enum
{
	// Kind of a memoria (m_unit_character.Kind; LeaderSkillWindow reads 2 as premium): the list sort
	// keeps chocobos, Ch23 and premium ones together.
	public enum CharaKind
	{
		Normal,
		Chocobo,
		Premium,
		Ch23,
	}
}
