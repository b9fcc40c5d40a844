using UnityEngine;

/// <summary>
/// Carried by the co-op entry in the quest list: the group of co-op quests it opens, used as the
/// map id.
/// </summary>
public class MultiQuestInfo : MonoBehaviour
{
	public int multiQuestGroup;
}
