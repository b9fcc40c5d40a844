/// <summary>
/// One material slot of a recipe being prepared: a memoria (IsCharacter, CharacterData) or an
/// item (IsItem, ItemData).
/// </summary>
public class RecipeMaterial
{
	public bool IsCharacter { get; set; }
	public bool IsItem { get; set; }
	public u_character CharacterData { get; set; }
	public u_item ItemData { get; set; }
}
