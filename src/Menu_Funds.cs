/*
 * Keeps one shared funds display in a static field, creates it from the Prefab/Menu_Funds resource
 * on first use, and reparents it under whatever parent the caller passes. DispMenuFunds sets its
 * position, scale and layer, and chooses which of the gem and EP windows are shown with their
 * numbers. HideMenuFunds deactivates the display without destroying it, so the next call reuses
 * the same object.
 */
using UnityEngine;

public class Menu_Funds : MonoBehaviour
{
	static GameObject go_menu_funds = null;
	public GameObject epWindow = null;
	public UILabel epNum = null;
	public GameObject gemWindow = null;
	public UILabel gemNum = null;

	public Menu_Funds() { }
    
    
    public static GameObject goMenuFunds{ get{return go_menu_funds;} }

	public static GameObject DispMenuFunds(GameObject parent, bool disp_gem, int gem_num, bool disp_ep, int ep_num, int layer, Vector3? pos=null){
		if (go_menu_funds == null) {
			go_menu_funds = Instantiate(Resources.Load("Prefab/Menu_Funds")) as GameObject;
            go_menu_funds.name = "Menu_Funds";
        }
		go_menu_funds.SetActive(true);
		// Reparenting moves the single instance away from any earlier parent, so only one caller
		// can show it at a time.
		go_menu_funds.transform.parent = parent.transform;
        if(pos.HasValue)
            go_menu_funds.transform.localPosition = pos.Value;
        else
            go_menu_funds.transform.localPosition = Vector3.zero;
        go_menu_funds.transform.localScale = Vector3.one;
		if (disp_gem) {
			go_menu_funds.GetComponent<Menu_Funds>().gemWindow.SetActive(true);
			go_menu_funds.GetComponent<Menu_Funds>().gemNum.text = gem_num.ToString();
		} else {
			go_menu_funds.GetComponent<Menu_Funds>().gemWindow.SetActive(false);
		}
		if (disp_ep) {
			go_menu_funds.GetComponent<Menu_Funds>().epWindow.SetActive(true);
			go_menu_funds.GetComponent<Menu_Funds>().epNum.text = ep_num.ToString();
		} else {
			go_menu_funds.GetComponent<Menu_Funds>().epWindow.SetActive(false);
		}
		// NGUITools.SetLayer applies the layer to the object and all of its children.
		NGUITools.SetLayer(go_menu_funds, layer);
		return go_menu_funds;
	}

	public static void HideMenuFunds(){
		if (go_menu_funds != null && go_menu_funds.activeSelf)
			go_menu_funds.SetActive(false);
	}
}
