using UnityEngine;

/// <summary>
/// Ring of weapon kinds of the catalogue's weapon filter (-1 = all kinds): the element ring of
/// AddElementDaisyChain with its own start and panel.
/// </summary>
public class FilterSortWeaponCategoryDaisyChain : AddElementDaisyChain
{
	public enum Category
	{
		Weapon,
	}

	public Category FilterCategory { get; set; }
	public int WeaponCategory { get { return ElementType; } set { ElementType = value; } }

	public static new GameObject DraggablePanelObject { get; set; }
	public static new FilterSortWeaponCategoryDaisyChain StartChain { get; set; }
	protected override GameObject Panel { get { return DraggablePanelObject; } }

	public static new void chainUpdate() { if (StartChain != null) AddElementDaisyChain.chainUpdate(StartChain); }
	public static new GameObject findNearCenterCategory() { return AddElementDaisyChain.findNearCenterCategory(StartChain); }
	public static new GameObject findCategoryObject(int category) { return AddElementDaisyChain.findCategoryObject(category, StartChain); }
}
