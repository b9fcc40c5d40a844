/*
 * Shows a grid of icons for a list of characters, revealed step by step over frames. setList
 * clears the list and starts addViewGysahl. Every viewGysahlInterval frames, that coroutine places
 * one icon for each character that has a before-gysahl buff, or stores a null slot if it has none.
 * It then starts changeChocobo, which every changeChocoboInterval frames calls setAnimation on
 * each non-null icon, in the same order. iconData is shared by both coroutines: index i always
 * matches chocoboData[i]. skipMask is hidden when changeChocobo finishes or when skipExchange
 * rebuilds the list at once.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChocoboGetGysahl : MonoBehaviour {
	public GameObject listParent;
	public UIPanel listParent_Panel;
	public UIDraggablePanel listParent_DraggablePanel;
	public GysahlExchangeIcon itemTemplate;
	public GameObject skipMask;
	public UILabel noneLabel;
	/// <summary>
	/// Grid rule used by both builders: icon n goes to column n % lineItemNum and row n /
	/// lineItemNum. For example, with lineItemNum 4, n = 5 gives column 1, row 1, at (-210+140,
	/// 190-130) = (-70, 60).
	/// </summary>
	public Vector3 itemInitPosition = new Vector3(-210, 190, 0);
	public Vector2 itemPositionInterval = new Vector2(140, (-130));
	public int lineItemNum = 4;
	public int viewGysahlInterval = 15;
	public int changeChocoboInterval = 15;

	/// <summary>
	/// startPosition and startClipRange are captured only on the first Initialize, so every later
	/// redraw returns the scrolled list to that original place.
	/// </summary>
	private Vector3 startPosition;
	private Vector4 startClipRange;
	private bool isPositionSetting;
	private List<u_character> chocoboData;
	private List<GysahlExchangeIcon> iconData = new List<GysahlExchangeIcon>();

	/// <summary>
	/// 再描画前のインスタンス削除や座標の初期化。
	/// </summary>
	private void Initialize() {
		// 初期位置保存
		if (this.isPositionSetting == false) {
			this.isPositionSetting = true;
			this.startPosition = this.listParent.transform.localPosition;
			this.startClipRange = this.listParent_Panel.clipRange;
		}
		
		int lastChild = (this.listParent.transform.childCount);
		// Object.Destroy is deferred to the end of the frame, so the children still count toward
		// childCount and keep their indexes during this loop.
		for (int i = lastChild - 1; i >= 0; i--) {
			UnityEngine.Object.Destroy(this.listParent.transform.GetChild(i).gameObject);
		}
		this.listParent.transform.localPosition = this.startPosition;
		this.listParent_Panel.clipRange = this.startClipRange;
		this.noneLabel.gameObject.SetActive(false);
		// Initialize activates this view itself, so calling setList or skipExchange is enough to
		// show it.
		this.gameObject.SetActive(true);
	}
	
	public void setList(List<u_character> data_chocobo) {
		this.Initialize();
		this.chocoboData = data_chocobo;
		this.listParent_DraggablePanel.ResetPosition();
		this.listParent_DraggablePanel.repositionClipping = true;
		// This runs after Initialize has hidden the label, so the label is shown only for an empty
		// list.
		this.noneLabel.gameObject.SetActive(data_chocobo.Count == 0);

		// The coroutine is started by name so that skipExchange can stop it with
		// StopCoroutine("addViewGysahl").
		StartCoroutine("addViewGysahl");
	}

	/// <summary>
	/// エサアイコンを順に出現させる。
	/// 一番左上から、ラインごとに右に移動しながら下の列に下げていく。
	/// 後で、下にあるプレートモデルが表示される。
	/// </summary>
	private IEnumerator addViewGysahl() {
		//生成したアイコンの数 == 次に表示するアイコンのデータ番号。
		int add_view_count = 0;
		// The timer starts full, so even the first icon waits viewGysahlInterval frames. Each
		// yield return 0 waits one frame, so 15 means about 15 frames between icons.
		int view_timer = this.viewGysahlInterval;
		this.iconData.Clear();

		while(add_view_count < this.chocoboData.Count){
			
			while(view_timer > 0){
				view_timer --;
				yield return 0;
			}

			view_timer = this.viewGysahlInterval;
			
			// A character without a before-gysahl buff gets a null slot in iconData, which keeps
			// the indexes aligned for changeChocobo. Its grid cell stays empty because the
			// position still uses add_view_count.
			m_unit_chocobo_item_buff beforeGysahl = this.chocoboData[add_view_count].getUnitData().getBeforeGysahl();
			if(beforeGysahl != null){
				
				GameObject template = UnityEngine.Object.Instantiate(this.itemTemplate.gameObject) as GameObject;
				template.transform.parent = this.listParent.transform;
				template.transform.localScale = Vector3.one;
				template.transform.localPosition = new Vector3(this.itemInitPosition.x + this.itemPositionInterval.x * (add_view_count % this.lineItemNum),
				                               this.itemInitPosition.y + this.itemPositionInterval.y * (add_view_count / this.lineItemNum),
				                               this.itemInitPosition.z);
				GysahlExchangeIcon ef = template.GetComponent<GysahlExchangeIcon>();
				ef.setIcon(Define.eItemType.ChocoboBuff, beforeGysahl.Id, 0);
				template.SetActive(true);
				this.iconData.Add(ef);
			}else{
				this.iconData.Add(null);
			}
			
			add_view_count++;
		}

		// changeChocobo starts only after every slot has been filled.
		StartCoroutine("changeChocobo");
	}

	private IEnumerator changeChocobo(){
		int change_view_count = 0;
		int view_timer = this.changeChocoboInterval;
		while(change_view_count < this.chocoboData.Count){
			
			while(view_timer > 0){
				view_timer --;
				yield return 0;
			}
			
			view_timer = this.changeChocoboInterval;
			
			// Null slots are skipped, but each one still uses up a full interval of waiting.
			if(this.iconData[change_view_count] != null){
				this.iconData[change_view_count].setAnimation(Define.eItemType.plate, this.chocoboData[change_view_count].getMasterID(),change_view_count);
			}
			
			change_view_count++;
		}

		// The skip mask is hidden only after the last character has been processed.
		this.skipMask.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the final state at once. It clears the list and stops both coroutines, then places
	/// a plate icon through ItemIcon for every character, including those without a buff. iconData
	/// is left as it was.
	/// </summary>
	private void skipExchange(){
		this.Initialize();
		
		StopCoroutine("addViewGysahl");
		StopCoroutine("changeChocobo");

		int add_view_count = 0;
		foreach(u_character data in this.chocoboData){
			GameObject template = UnityEngine.Object.Instantiate(this.itemTemplate.gameObject) as GameObject;
			template.transform.parent = this.listParent.transform;
			template.transform.localScale = Vector3.one;
			template.transform.localPosition = new Vector3(this.itemInitPosition.x + this.itemPositionInterval.x * (add_view_count % this.lineItemNum),
			                                               this.itemInitPosition.y + this.itemPositionInterval.y * (add_view_count / this.lineItemNum),
			                                               this.itemInitPosition.z);
			template.GetComponent<ItemIcon>().setIcon(Define.eItemType.plate, data.getMasterID(), 0);
			template.SetActive(true);

			add_view_count++;
		}

		this.skipMask.SetActive(false);
	}
}
