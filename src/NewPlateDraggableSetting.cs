/*
 * Sets up a vertically scrolling clip region for the plate menu, sized from the main menu's
 * top-left and bottom-right body anchors. Start computes the clip size and centre and configures
 * the draggable panel. It also creates a child collider object that carries drag forwarding and
 * NewPlateSwipe, so one touch area both scrolls and detects swipes. clippingReset pushes the
 * stored clip back to the panel and collider and resets the scroll. LateUpdate keeps the collider
 * following the clip and forces the clip's x centre to zero. clippingReset and LateUpdate rely on
 * the collider object that Start creates.
 */
using UnityEngine;

public class NewPlateDraggableSetting : MonoBehaviour
{
	public UIPanel uiPanel;
	public UIDraggablePanel uiDraggablePanel;
	public Menu_NewPlate plateMenu;
	
	private Vector2 clippingSize;
	private Vector2 clippingCenter;
	private Vector2 clippingSoftness;
	private Vector4 clipRange;
	
	private GameObject scrollHitObject;

	public Vector2 ClippingSize
	{
		get { return clippingSize; }
	}

	private void Start()
	{
		uiPanel.clipping = UIDrawCall.Clipping.SoftClip;
		
		// Each anchor's position is its parent's local position plus its own, giving coordinates
		// one level above the parent.
		Vector3 pos1 = MainMenuScript.MenuBodyBR.transform.parent.localPosition + MainMenuScript.MenuBodyBR.transform.localPosition;
		Vector3 pos2 = MainMenuScript.MenuBodyTL.transform.parent.localPosition + MainMenuScript.MenuBodyTL.transform.localPosition;
		{
			float viewWidth = pos1.x - pos2.x;
			// The width is capped at 640; for example, anchors at x -400 and 400 give 800, which
			// is clamped to 640.
			if (viewWidth > 640.0f)
				viewWidth = 640.0f;

			clippingSize = new Vector2(viewWidth, pos2.y - pos1.y);
			// The centre is the top edge minus half the height: a top of 300 and a bottom of -500
			// give a height of 800 and a centre y of -100.
			clippingCenter = new Vector2(0.0f, pos2.y - (clippingSize.y / 2.0f));
			clippingSoftness = new Vector2(0.0f, 0.0f);
		}

		// A scale of (0, 1, 0) limits dragging to the vertical axis.
		uiDraggablePanel.scale = new Vector3(0.0f, 1.0f, 0.0f);
		uiDraggablePanel.dragEffect = UIDraggablePanel.DragEffect.Momentum;
		uiDraggablePanel.disableDragIfFits = true;
		uiDraggablePanel.momentumAmount = 50.0f;

		Utility.Log("clippingSize"+ clippingSize);
		Utility.Log("clippingCenter"+ clippingCenter);
		Utility.Log("clippingSoftness"+ clippingSoftness);

		// Created only once; clippingReset and LateUpdate both fetch its BoxCollider.
		if (scrollHitObject == null)
		{
			scrollHitObject = new GameObject();
			
			scrollHitObject.name = "Body Menu Collider";
			scrollHitObject.transform.parent = gameObject.transform;

			scrollHitObject.transform.localPosition = Vector3.zero;
			scrollHitObject.transform.localScale = Vector3.one;
			
			BoxCollider scrollHitObjectCol = scrollHitObject.AddComponent<BoxCollider>();
			scrollHitObjectCol.center = new Vector3(clippingCenter.x, clippingCenter.y, 0.0f);
			// The collider covers exactly the clip area, with zero depth.
			scrollHitObjectCol.size = new Vector3(clippingSize.x, clippingSize.y , 0.0f);

			UIDragPanelContents dragContent = scrollHitObject.AddComponent<UIDragPanelContents>();
			dragContent.draggablePanel = uiDraggablePanel;

			NewPlateSwipe touch = scrollHitObject.AddComponent<NewPlateSwipe>();
			touch.plateMenu = plateMenu;
		}
		
		clippingReset();

		uiDraggablePanel.disableDragIfFits = true;
		
		clipRange = uiPanel.clipRange;
	}
	
	private void LateUpdate()
	{
		// The collider takes the clip centre before x is zeroed, so it follows the clip as
		// scrolling moves it.
		scrollHitObject.GetComponent<BoxCollider>().center = new Vector3(uiPanel.clipRange.x, uiPanel.clipRange.y, 0.0f);
		// Only the vertical offset and the size of the clip are kept; its horizontal centre is
		// pinned to 0 every frame.
		uiPanel.clipRange = new Vector4(0.0f, uiPanel.clipRange.y, uiPanel.clipRange.z, uiPanel.clipRange.w);
	}
	
	public void clippingReset()
	{
		uiPanel.clipRange = new Vector4(clippingCenter.x, clippingCenter.y, clippingSize.x, clippingSize.y);;
		uiPanel.clipSoftness = clippingSoftness;
		
		scrollHitObject.GetComponent<BoxCollider>().center = new Vector3(clippingCenter.x, clippingCenter.y, 0.0f);
		
        // Scroll(0) and then ResetPosition return the content to its start before clipping is
        // marked for repositioning.
        uiDraggablePanel.Scroll(0.0f);
		uiDraggablePanel.ResetPosition();
		
		uiDraggablePanel.repositionClipping = true;
	}
	
	public void posReset()
	{
	}
}
