using UnityEngine;

/// <summary>
/// One product row of the gem shop list: children "Title" and "Price"; a click buys the product.
/// </summary>
public class ShopItem : MonoBehaviour
{
	public int ID { get; set; }

	public void setLabel(string title, string price)
	{
		transform.Find("Title").GetComponent<UILabel>().text = title;
		transform.Find("Price").GetComponent<UILabel>().text = price;
	}

	void OnClick()
	{
		GetComponentInParent<ShopScript>().purchase(ID);
	}
}
