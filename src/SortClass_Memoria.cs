using System;

/// <summary>
/// Sort key of one memoria in a catalog list; MenuSort's MenuCharaSort_* compare these. Id is the
/// PossData key the list loads the memoria by.
/// </summary>
public class SortClass_Memoria
{
	public string Id { get; set; }
	/// <summary>Catalog number (m_unit_character.DispId), the last tie-break.</summary>
	public int No { get; set; }
	public int Lv { get; set; }
	public int Hp { get; set; }
	public int Str { get; set; }
	public int Int { get; set; }
	public int Agi { get; set; }
	public int Luk { get; set; }
	public int Grade { get; set; }
	public Enum.CharaKind Kind { get; set; }
	public DateTime? RegDate { get; set; }
	public bool Favorite { get; set; }
	public int OverFusion { get; set; }
	public int OverFusionMax { get; set; }
}
