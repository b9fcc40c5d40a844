/*
 * Sets the UIPanel on the same GameObject to hard-clip a rectangle spanning from the menu body's
 * top-left corner to its bottom-right corner, taking each corner's position as its own local
 * position plus its parent's.
 */
using UnityEngine;

public class MenuQuestBgClippingSetting : MonoBehaviour
{
    private UIPanel uiPanel;
    private Vector2 clippingSize;
    private Vector2 clippingCenter;
    private Vector2 clippingSoftness;

    public void Setting()
    {
        this.uiPanel = this.gameObject.GetComponent<UIPanel>();
        this.uiPanel.clipping = UIDrawCall.Clipping.HardClip;
        Vector3 _menuBodyBR = MainMenuScript.MenuBodyBR_Activity.transform.parent.localPosition + MainMenuScript.MenuBodyBR_Activity.transform.localPosition;
        Vector3 _menuBodyTL = MainMenuScript.MenuBodyTL.transform.parent.localPosition + MainMenuScript.MenuBodyTL.transform.localPosition;
        this.clippingSize = new Vector2((_menuBodyBR.x - _menuBodyTL.x), (_menuBodyTL.y - _menuBodyBR.y));
        Utility.Log("BG CLIP SIZE -> x:" + this.clippingSize.x + "  y:" + this.clippingSize.y);
        // The centre sits half the height below the panel origin, so the top edge of the clip
        // rectangle lies at the origin. For example, a height of 400 gives a centre y of -200.
        this.clippingCenter = new Vector2(0, - this.clippingSize.y  / 2);
        this.clippingSoftness = new Vector2(0, 0);
        this.uiPanel.clipRange = new Vector4(this.clippingCenter.x, this.clippingCenter.y, this.clippingSize.x, this.clippingSize.y);
    }
}
