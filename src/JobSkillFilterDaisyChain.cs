using UnityEngine;

/// <summary>
/// Ring of job skills of the catalogue's job skill filter (-1 = all): the element ring of
/// AddElementDaisyChain with its own start and panel, its labels FilterSortJobSkillInterval apart.
/// </summary>
public class JobSkillFilterDaisyChain : AddElementDaisyChain
{
	public int JobSkillId { get { return ElementType; } set { ElementType = value; } }

	public static new GameObject DraggablePanelObject { get; set; }
	public static new JobSkillFilterDaisyChain StartChain { get; set; }
	protected override GameObject Panel { get { return DraggablePanelObject; } }
	protected override float Interval { get { return MainMenuScript.FilterSortJobSkillInterval; } }

	public static new void chainUpdate() { if (StartChain != null) AddElementDaisyChain.chainUpdate(StartChain); }
	public static new GameObject findNearCenterCategory() { return AddElementDaisyChain.findNearCenterCategory(StartChain); }
	public static new GameObject findCategoryObject(int category) { return AddElementDaisyChain.findCategoryObject(category, StartChain); }
}
