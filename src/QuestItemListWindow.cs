using UnityEngine;

/// <summary>
/// The list window of items got in a quest. ListType names the kinds of row it shows; they are
/// item categories, as QuestClearQuestItemWindow.Set takes them.
/// </summary>
public class QuestItemListWindow : MonoBehaviour
{
	public static class ListType
	{
		// エピソード (プレート)
		public const int QuestEpisode = (int)Define.eItemType.plate;
	}
}
