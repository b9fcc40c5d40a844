using UnityEngine;

/// <summary>
/// One scrip-shop category button of the shop top, with its "new" mark (child "Notif").
/// </summary>
public class ScripShop_Category : MonoBehaviour
{
	// Categories with a "new" mark, counted by the shop top.
	public static int notifCount = 0;

	public int Index { get; private set; }
	public m_scrip_category Data { get; private set; }

	public void Initialize(int index, m_scrip_category data)
	{
		Index = index;
		Data = data;
		transform.Find("Notif").gameObject.SetActive(data.Notif);
		gameObject.SetActive(true);
	}
}
