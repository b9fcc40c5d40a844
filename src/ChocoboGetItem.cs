/*
 * Fills the result list with item icons followed by scrip icons in one grid, and writes the gil
 * amount and six element counts to labels. Each icon also passes its data to a
 * ChocoboGetItemTouch, so that tapping it can open a detail view. One running counter positions
 * icons across both loops, so scrips continue the grid right after the items.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ChocoboGetItem : MonoBehaviour {
	public GameObject listParent;
	public UIPanel listParent_Panel;
	public UIDraggablePanel listParent_DraggablePanel;
	public ItemIcon itemTemplate;
	public Vector3 itemInitPosition = new Vector3(-210, 190, 0);
	public Vector2 itemPositionInterval = new Vector2(140, (-130));
	public int lineItemNum = 4;
	public UILabel gilNum;
	/// <summary>
	/// setList writes exactly six entries here, read from get_ele, so both this array and get_ele
	/// need at least six elements.
	/// </summary>
	public UILabel[] eleNum = new UILabel[6];
	public UILabel noneLabel;

	/// <summary>
	/// These are saved only on the first Initialize and restored on every later call.
	/// </summary>
	private Vector3 startPosition;
	private Vector4 startClipRange;
	private bool isPositionSetting;

	private void Initialize() {
		// 初期位置保存
		if (this.isPositionSetting == false) {
			this.isPositionSetting = true;
			this.startPosition = this.listParent.transform.localPosition;
			this.startClipRange = this.listParent_Panel.clipRange;
		}

		int lastChild = (this.listParent.transform.childCount);
		// The destroys are deferred to the end of the frame, so the child indexes stay valid while
		// looping down from the last child.
		for (int i = lastChild - 1; i >= 0; i--) {
			UnityEngine.Object.Destroy(this.listParent.transform.GetChild(i).gameObject);
		}
		this.listParent.transform.localPosition = this.startPosition;
		this.listParent_Panel.clipRange = this.startClipRange;
		this.noneLabel.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
	}
	
	public void setList(List<u_item> data_item, List<u_stock> data_scrip, int get_gil, int[] get_ele) {
		// 初期化
		this.Initialize();

		// This index is shared by items and scrips. For example, with 3 items the first scrip gets
		// index 3 (column 3, row 0), and the next wraps to column 0, row 1.
		int add_view_count = 0;
		// アイテム
		foreach(u_item data in data_item){
			
			GameObject template = UnityEngine.Object.Instantiate(this.itemTemplate.gameObject) as GameObject;
			template.transform.parent = this.listParent.transform;
			template.transform.localScale = Vector3.one;
			template.transform.localPosition = new Vector3(this.itemInitPosition.x + this.itemPositionInterval.x * (add_view_count % this.lineItemNum),
			                                                     this.itemInitPosition.y + this.itemPositionInterval.y * (add_view_count / this.lineItemNum),
			                                                     this.itemInitPosition.z);
			template.GetComponent<ItemIcon>().setIcon(data);
			template.GetComponent<ChocoboGetItemTouch>().setData(data);
			template.SetActive(true);

			add_view_count++;
		}

		// スクリップ
		foreach(u_stock data in data_scrip){
			
			GameObject template = UnityEngine.Object.Instantiate(this.itemTemplate.gameObject) as GameObject;
			template.transform.parent = this.listParent.transform;
			template.transform.localScale = Vector3.one;
			template.transform.localPosition = new Vector3(this.itemInitPosition.x + this.itemPositionInterval.x * (add_view_count % this.lineItemNum),
			                                               this.itemInitPosition.y + this.itemPositionInterval.y * (add_view_count / this.lineItemNum),
			                                               this.itemInitPosition.z);
			// Stock icons are built from the scrip's Iid and Num instead of from a u_item.
			template.GetComponent<ItemIcon>().setIcon(Define.eItemType.stock, data.Iid, data.Num);
			template.GetComponent<ChocoboGetItemTouch>().setData(data);
			template.SetActive(true);

			add_view_count++;
		}

		this.gilNum.text = get_gil.ToString();
		for(int i = 0; i < 6; i++){
			this.eleNum[i].text = get_ele[i].ToString();
		}

		// The empty label shows only when there are neither items nor scrips.
		this.noneLabel.gameObject.SetActive(add_view_count == 0);

		// The draggable panel is reset after all icons exist, so it works with the full list.
		this.listParent_DraggablePanel.ResetPosition();
		this.listParent_DraggablePanel.repositionClipping = true;
	}
}
