using UnityEngine;

/// <summary>
/// One tab of OriginalTabManager's strip: children "Label", "Background" and "Selected".
/// </summary>
public class OriginalTabItem : MonoBehaviour
{
	public int Key { get; private set; }
	OriginalTabManager mManager;

	public void CreateTab(int key, string name, float width, OriginalTabManager manager)
	{
		Key = key;
		mManager = manager;
		transform.Find("Label").GetComponent<UILabel>().text = name;
		Transform background = transform.Find("Background");
		background.localScale = new Vector3(width, background.localScale.y, background.localScale.z);
	}

	/// <summary>
	/// Selected tabs show the highlight.
	/// </summary>
	public void setTabType(bool selected)
	{
		transform.Find("Selected").gameObject.SetActive(selected);
	}

	void pushTab()
	{
		SoundDrv.PlaySe("se1001");
		mManager.SelectTab = Key;
		mManager.setTab(Key);
	}
}
