/// <summary>
/// Ring of weapon kinds of the catalogue's weapon filter (-1 = all kinds).
/// </summary>
public class FilterSortWeaponCategoryDaisyChain : FilterDaisyChain<FilterSortWeaponCategoryDaisyChain>
{
	public enum Category
	{
		Weapon,
	}

	public Category FilterCategory { get; set; }
	public int WeaponCategory { get; set; }

	protected override int ChainValue { get { return WeaponCategory; } }
}
