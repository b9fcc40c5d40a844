using UnityEngine;

/// <summary>
/// The item check window ("Prefab/ItemCheckWindow", made by QuestItemWindow) shown over the
/// endless prompts: gil and the items dropped so far in the run (QuestResData.dropData).
/// </summary>
public class DropItemWindow : MonoBehaviour
{
	public UILabel ulGil;
	public UILabel ulItemList;

	// 現在のドロップ内容で表示を更新
	public void DataUpdate()
	{
		QuestResData.DropData data = QuestResData.dropData;
		if (data == null)
		{
			data = new QuestResData.DropData();
		}
		ulGil.text = data.gil.ToString();

		string list = "";
		foreach (QuestResData.DropItem item in data.dropItem)
		{
			list += item.name;
			if (item.num > 1)
			{
				list += " x" + item.num.ToString();
			}
			list += "\n";
		}
		if (list.Length == 0)
		{
			list = "なし";
		}
		ulItemList.text = list;
	}
}
