using UnityEngine;

/// <summary>
/// "Sale" mark on the shop footer button, shown while a gem sale runs and cleared once the shop
/// top has been seen.
/// </summary>
public class ShopSaleCheck : MonoBehaviour
{
	static ShopSaleCheck mInstance;

	public GameObject icon;

	void Awake()
	{
		mInstance = this;
	}

	void Start()
	{
		icon.SetActive(Shop_Main.isSale);
	}

	public static void IconOff()
	{
		if (mInstance != null)
		{
			mInstance.icon.SetActive(false);
		}
	}
}
