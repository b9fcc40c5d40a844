using UnityEngine;

/// <summary>
/// Job skill level-up state: the material master whose name and drop place the tap tooltip of the
/// level-up confirmation shows (null: no tooltip).
/// </summary>
public class Menu_JobSkillLvUP : MonoBehaviour
{
	public static m_unit_material matItemMaster;
}
