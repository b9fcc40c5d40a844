/*
 * Lays out one tab per entry of a tab table side by side within MaximumWidth under ParentObject,
 * cloning TabTemplate for each. Initialize first clears the old tabs through ListReset, then
 * builds the new ones, keeps them in tabList by their table key and finally highlights the tab for
 * SelectTab. setTab uses those same keys to mark exactly one tab as selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class OriginalTabManager : MonoBehaviour
{
	public GameObject TabTemplate;
	public GameObject ParentObject;
	public float MaximumWidth = 640f;

    //現在選択している番号
    public int SelectTab { get; set; }

    private Dictionary<int,OriginalTabItem> tabList = new Dictionary<int,OriginalTabItem>();

    void Awake()
    {
        // Only set here; setTab does not change SelectTab, so it keeps its value across Initialize
        // calls.
        SelectTab = 0;
    }

	public void Initialize(Dictionary<int, m_scrip_tab> tab)
	{
        ListReset();

        int count = tab.Count;
        float width = MaximumWidth / count;


		float offsetX = -(MaximumWidth / 2);
		int num = 0;
		foreach(var data in tab)
		{
			var obj = Instantiate(TabTemplate) as GameObject;
			obj.transform.parent = ParentObject.transform;
			obj.transform.localScale = TabTemplate.transform.localScale;;
            // Tabs are centred in equal slots: with MaximumWidth 640 and 4 tabs, width is 160 and
            // offsetX is -320, so the x positions are -240, -80, 80 and 240.
            obj.transform.localPosition = new Vector3(offsetX + (width/2) + (width * num), TabTemplate.transform.localPosition.y, TabTemplate.transform.localPosition.z);

			var item = obj.transform.GetComponent<OriginalTabItem>();
            item.CreateTab(data.Key, data.Value.Name, width, this);

			// The keys come from a Dictionary, so they are unique and Add does not hit an existing
			// key.
			tabList.Add(data.Key, item);

			obj.SetActive(true);

			num++;
		}

        //選択しているタブにあわせて情報を更新
        setTab(SelectTab);
	}

    /// <summary>
    /// リストを一度クリアする
    /// </summary>
    public void ListReset()
    {
        int childCount = ParentObject.transform.childCount;
        // Counts down so that each index still refers to a valid child while the loop runs.
        for (var i = childCount - 1; i >= 0; i--)
        {
            Destroy(ParentObject.transform.GetChild(i).gameObject);
        }

        tabList.Clear();
    }

	/// <summary>
	/// タブの数を取得
	/// </summary>
	/// <returns>タブの数</returns>
	public int getTabNum()
	{
		return tabList.Count;
	}

    /// <summary>
    /// タブに応じて表示を設定する
    /// </summary>
    /// <param name="index">タブのインデックス</param>
    public void setTab(int index)
    {
        // If the index has no tab, nothing changes and the previous highlight stays.
        if (tabList.ContainsKey(index))
        {
            foreach (var item in tabList)
            {
                item.Value.setTabType(item.Key == index);
            }
        }
    }
}
