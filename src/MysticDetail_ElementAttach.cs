/*
 * Holds the element-attach panel's widgets together with the element enum and its display names.
 * setFocusText reads the ElementType of the chain object that MainMenuScript marks as centred and
 * shows that element's name.
 */
using UnityEngine;

public class MysticDetail_ElementAttach : MonoBehaviour {

	public enum AttachElement {
		None = 0,
		Fire,
		Ice,
		Thunder,
		Wind,
		Grand,
		Saint,
		Water,
		Dark,
		Max = Dark,
	}

	/// <summary>
	/// Indexed by AttachElement value, so the order must match the enum: index 0 is None and index
	/// 8 is Dark.
	/// </summary>
	public static string[] AttachElementStr = new string[] {
		"無属性" , 
		"炎属性" , 
		"氷属性" , 
		"雷属性" , 
		"風属性" , 
		"地属性" , 
		"聖属性" , 
		"水属性" , 
		"闇属性" , 
	};

	/// <summary>
	/// 属性の選択ができるかどうか
	/// </summary>
	public bool ChainEnable{get;set;}

	public UILabel focusText;

	public GameObject centerFrame;

	public UISprite addedElementIcon;

	public UILabel addedElementStr;
	
	/// <summary>
	/// 中央にある属性の名前を表示します
	/// </summary>
	public void setFocusText() {
		int elementType = MainMenuScript.ElementCenterObject.GetComponent<AddElementDaisyChain>().ElementType;
		focusText.text = AttachElementStr[elementType];
	}


}
