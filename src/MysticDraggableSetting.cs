/*
 * Sets up a horizontally scrolling NGUI panel, clipped to the menu body area between
 * MainMenuScript's top-left and bottom-right markers. Start computes the clip size and centre
 * once, configures the draggable panel, adds a collider over the clip area that forwards drags to
 * it, and applies the clip. LateUpdate keeps that collider centred on the current clip range. The
 * clippingReset overloads restore the clip, optionally with offsets, and need the collider that
 * Start creates.
 */
using UnityEngine;

public class MysticDraggableSetting : MonoBehaviour {

	public UIPanel uiPanel;
	public UIDraggablePanel uiDraggablePanel;
	private Vector2 clippingSize;
	private Vector2 clippingCenter;
	private Vector2 clippingSoftness;
	private Vector4 clipRange;
	private GameObject scrollHitObject;

	/// <summary>
	/// 親オブジェクト依存している画面の大きさを返します
	/// </summary>
	public Vector2 ClippingSize {
		get {
			return this.clippingSize;
		}
	}

	void Start () {
		// Soft clipping hides content outside the clip range; the draggable panel is then set to
		// scroll along x only, with momentum and spring.
		this.uiPanel.clipping = UIDrawCall.Clipping.SoftClip;

		// Each corner is its local position plus its parent's; top-left (-300,200) and
		// bottom-right (300,-200) give size (600,400) and centre (0,0).
		Vector3 rightButtom = MainMenuScript.MenuBodyBR.transform.parent.localPosition + MainMenuScript.MenuBodyBR.transform.localPosition;
		Vector3 topLeft = MainMenuScript.MenuBodyTL.transform.parent.localPosition + MainMenuScript.MenuBodyTL.transform.localPosition;

		//画面が見えるサイズを算出
		this.clippingSize = new Vector2(rightButtom.x - topLeft.x , topLeft.y - rightButtom.y);
		//画面の親にあたるオブジェクトの座標中心を算出
		this.clippingCenter = new Vector2(topLeft.x + this.clippingSize.x / 2 , topLeft.y - this.clippingSize.y / 2);
		//角を丸至させるソフトネスセット
		this.clippingSoftness = new Vector2(0,0);


		//スクロールを横方向用に設定
		this.uiDraggablePanel.scale = new Vector3(1,0,0);

		//ドラッグのエフェクトを基本設定へ
		this.uiDraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
		
		//満たない場合に無効へ
		this.uiDraggablePanel.disableDragIfFits = true;
		
		//ドラッグ時の減退スピードを高めて、より抑目にスクロールする用に
		this.uiDraggablePanel.momentumAmount = 50;

		Utility.Log("clippingSize" + this.clippingSize);
		Utility.Log("clippingCenter" + this.clippingCenter);
		Utility.Log("clippingSoftness" + this.clippingSoftness);



		//クリッピング範囲のサイズ分colliderを生成
		if(this.scrollHitObject == null) {
			#region Body Scroll Collider

			// Created only once as a child of this object, with a box the size of the clip area
			// and zero depth; UIDragPanelContents passes drags on it to the draggable panel, so
			// empty space can be dragged too.
			this.scrollHitObject = new GameObject();
			this.scrollHitObject.name = "Body Menu Collider";
			this.scrollHitObject.transform.parent = this.gameObject.transform;
			this.scrollHitObject.transform.localPosition = Vector3.zero;
			this.scrollHitObject.transform.localScale = Vector3.one;
			BoxCollider boxCol = this.scrollHitObject.AddComponent<BoxCollider>();
			boxCol.center = new Vector3(this.clippingCenter.x , this.clippingCenter.y , 0);
			boxCol.size = new Vector3(this.clippingSize.x , this.clippingSize.y , 0);
			UIDragPanelContents dragScript = this.scrollHitObject.AddComponent<UIDragPanelContents>();
			dragScript.draggablePanel = this.uiDraggablePanel;

			#endregion
		}
		
		//クリッピングをリセット
		this.clippingReset();

		//ドラッグしたときにちゃんとスクロールするように再設定
		this.uiDraggablePanel.disableDragIfFits = true;

		//スクリプトが始めて作動した時だけのクリップを保存
		this.clipRange = this.uiPanel.clipRange;
	}

	void LateUpdate() {
		// Re-centres the collider on the clip range's x and y every frame, so it stays over the
		// visible area as that range changes.
		this.scrollHitObject.GetComponent<BoxCollider>().center = new Vector3(this.uiPanel.clipRange.x , this.uiPanel.clipRange.y , 0);
	}
	
	//クリッピング範囲の再設定
	public void clippingReset() {
		// Restores the size and centre computed in Start; scrollHitObject must already exist, so
		// this is valid only after Start has run.
		this.uiPanel.clipRange = new Vector4(this.clippingCenter.x , this.clippingCenter.y , this.clippingSize.x , this.clippingSize.y );
		this.uiPanel.clipSoftness = this.clippingSoftness;
		this.scrollHitObject.GetComponent<BoxCollider>().center = new Vector3(this.clippingCenter.x , this.clippingCenter.y , 0);
		this.uiDraggablePanel.ResetPosition();
		this.uiDraggablePanel.repositionClipping = true;
	}

	//指定値のオフセットをつけたクリッピング範囲の再設定
	public void clippingReset(Vector2 size_ofset , Vector2 center_ofset) {
		// The offsets are added to the stored centre and size, so a size offset of (0,-100) on a
		// 600x400 area clips 600x300; the collider stays at the unshifted centre until LateUpdate
		// moves it.
		this.uiPanel.clipRange = new Vector4(this.clippingCenter.x + center_ofset.x , this.clippingCenter.y + center_ofset.y , this.clippingSize.x + size_ofset.x , this.clippingSize.y + size_ofset.y);
		this.uiPanel.clipSoftness = this.clippingSoftness;
		this.scrollHitObject.GetComponent<BoxCollider>().center = new Vector3(this.clippingCenter.x , this.clippingCenter.y , 0);
		this.uiDraggablePanel.ResetPosition();
		this.uiDraggablePanel.repositionClipping = true;
	}
}
