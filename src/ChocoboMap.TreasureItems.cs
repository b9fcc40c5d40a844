/*
 * Runs the treasure-box and floor-item sequences on the tile map and the field items that act on
 * it. Opening a box or lifting a floor item shows the item's info and sets getItemMode, so GetItem
 * and PutItem later route to the box or the floor path. Taken items are queued in
 * dicMapCaptureUpload under "x_y" keys, and GetItemUpload sends that queue to the server.
 * AfterGetItem then applies the returned captured counts to the map, puts back items that still
 * have stock and clears the queue. The coroutines share state flags that block re-entry, and most
 * wrap their work in MapOperationDisable/MapOperationEnable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MapFormat;
using static MenuCommon;
using Library_SpriteStudio.Data;
using JsonFx.Json;

/// <summary>
/// チョコボ：マップ.
/// </summary>
public partial class ChocoboMap : ChocoboBase
{
	/// <summary>
	/// Sets the map shadow.
	/// </summary>
	/// <param name="wide">If set to <c>true</c> wide.</param>
	void MapShadowWide(bool wide)
	{
		var spr = mapShadow.GetComponent<UISprite>();
		// The wide branch uses the wide sprite with stay animation 00 and leaves goMapDark as it
		// is. The other branch activates goMapDark and picks a band from 1 to 3 based on the
		// current floor.
		if(wide)
		{
			spr.spriteName = "ChoMC_MapShadowWide";
			animMapDark.wrapMode = WrapMode.Loop;
			animMapDark.Play("MapDark_Stay_00");
		}else{
			spr.spriteName = "ChoMC_MapShadow";
			goMapDark.SetActive(true);
			int div = Mathf.Max(1, maxFloor/3); // fewer than 3 floors: one band per floor
			// The floor is split into three bands of div floors each. For example, maxFloor 9
			// gives div 3, so floors 1 to 3 give 1, 4 to 6 give 2 and 7 to 9 give 3, and floor 10
			// gives 4, which is clamped to 3. With maxFloor 2, div is 1 and floor 2 gives band 2.
			int ani_count = (mapData.floor-1)/div+1;
			if(ani_count > 3)
			{
				ani_count = 3;
			}
			animMapDark.wrapMode = WrapMode.Loop;
			// The format "00" pads the band to two digits, so the clip played is MapDark_Stay_01
			// to MapDark_Stay_03.
			animMapDark.Play("MapDark_Stay_"+ani_count.ToString("00"));
			Utility.Log("MapShadowWide Play : "+ani_count);
		}
	}
	

	/// <summary>
	/// FloorMap 初期化.
	/// 現状では、真ん中のセルを持たないといけない
	/// </summary>
	/// <param name="cx">Floor単位：初期フロアカーソルX.</param>
	/// <param name="cy">Floor単位：初期フロアカーソルY.</param>
	void InitMap(int cx ,int cy)
	{
		nowChipX = cx;
		nowChipY = cy;

		// The drawn width is the span between the two anchors plus one 72-unit chip margin on each
		// side. w_num is made odd so that a center chip exists. It grows by two when the grid
		// would overrun draw_w by less than two chips. For example, a span of 600 gives draw_w 744
		// and w_num 10, which becomes 11. Since 792 minus 744 is 48, which is under 144, w_num
		// ends at 13.
		draw_w = (goAncBRMap.transform.localPosition.x-goAncTLMap.transform.localPosition.x)+(72*2);
		w_num = (int)draw_w/72;
		if(w_num%2==0){w_num++;}
		if((w_num * 72) - draw_w < 72*2){w_num += 2;}

		draw_h = (goAncTLMap.transform.localPosition.y-goAncBRMap.transform.localPosition.y)+(72*2);
		h_num = (int)draw_h/72;
		if(h_num%2==0){h_num++;}
		if((h_num * 72) - draw_h < 72*2){h_num += 2;}

		// ワークで調整
		if(w_num%2==0){w_num++;}
		if(h_num%2==0){h_num++;}

		// These are the grid's extent in local units, in chips of 72.
		chip_lim_x = w_num * 72;
		chip_lim_y = h_num * 72;

		// With w_num 13, the center index is 6, so the chips built run from cx-6 to cx+6 and the
		// cursor chip sits in the middle.
		int center_nx = w_num/2;
		int center_ny = h_num/2;

		int bx = cx - center_nx;
		int by = cy - center_ny;

		for(int i=0 ; i < h_num ;i++)
		{
			int fy = by + i;
			for(int j=0 ; j < w_num ;j++)
			{
				int fx = bx + j;
				// Keys such as "Chip-3_2" can hold negative coordinates past the map edge. Keys
				// that already exist are skipped, so calling this again only adds the chips that
				// are missing.
				string keyName = "Chip" + fx + "_" + fy;
				
				if(dicGoChip.ContainsKey(keyName) == false)
				{
					int mcid = GetMCID_AtChip(fx, fy);
					// A null from chipInstance leaves that cell unrecorded, so a later pass tries
					// it again.
					GameObject chip = chipInstance(mcid);
					if(chip != null)
					{
						chip.transform.localPosition = GetChipPos(fx, fy, 100f);
						// The scale of 78 is larger than the 72 pitch, so neighbouring chips
						// overlap by 6 units.
						chip.transform.localScale = new Vector3(72+6, 72+6, 1);

						chip.name = keyName;

						chip.GetComponent<ChocoboChipBtn>().SetChipID(fx, fy);
						dicGoChip.Add(keyName,chip);
					}
				}
			}
		}
		// MapObjectの設置
		for(int my = 0 ; my < mapData.height ; my++)
		{
			for(int mx = 0 ; mx < mapData.width ; mx++)
			{
				// Each cell is set up on both object layers: the false layer holds floor items and
				// the true layer holds boxes, bosses and the like.
				SetMapObject(mx, my, false);
				SetMapObject(mx, my, true);
			}
		}

		// Chocoboの設置
		goChocobo.transform.localPosition = new Vector3(cx * 72, -cy * 72, (-nowChipY * 2) - 1);
		// The grid is shifted by the negative of the chocobo's position so the chocobo sits at the
		// view's origin. For example, cx 5 and cy 3 put the chocobo at (360,-216) and the grid at
		// (-360,216).
		goGrid.transform.localPosition = new Vector3(-goChocobo.transform.localPosition.x, -goChocobo.transform.localPosition.y, 0);

		// マップオブジェクトの表示に伴うオブジェクトの表示切替
		SetMapObjActive();
	}


	/// <summary>
	/// TreasureBoxの開封処理.
	/// </summary>
	/// <returns>The box open.</returns>
	IEnumerator TreasureBoxOpen()
	{
		// This is skipped while a floor change is pending.
		if(gotoNextFloor){yield break;}
		int c = 0;
		
		// The sequence waits one frame before it reads the action cell.
		while(c < 1){c++;yield return 0;}

		// The cell is stored in ItemPickUpX/Y so that TreasureGet and TreasureBoxClose act on the
		// same box later.
		int x = ItemPickUpX = actionChipX;
		int y = ItemPickUpY = actionChipY;
		// These exits happen before isItemPickUp is set and before MapOperationDisable is called,
		// so there is nothing to undo.
		if(mapData.GetMapObj(x,y,true) == null || mapData.GetMapObj(x,y,true).isEnabled == false || isBattle){ yield break;}
		isItemPickUp = true;
		int objID = mapData.GetObjID(x,y,true);
		MapOperationDisable();
		string name = x + "_" + y;
		string assetName = string.Empty;
		AssetBundle bundle = null;
		Vector3 vecPos = GetObjPos(x,y,-100f);
		bundle = assetTheme;
		assetName = GetItemAnimName(x,y);
		GameObject resObj;
		// Content animation prefabs are cached by name in dicMapObjectAsset, so each is loaded
		// from assetTheme only once.
		if(dicMapObjectAsset.ContainsKey(assetName)){
			resObj = dicMapObjectAsset[assetName];
		}else{
			resObj = bundle.LoadAsset(assetName) as GameObject;
			dicMapObjectAsset.Add(assetName, resObj);
			Utility.Log("LoadAsset :"+assetName);
		}

		// goTreasureContents and ssTreasureContents are shared with TreasureGet and
		// TreasureBoxClose, and either of those destroys them. The contents sit on layer 17 at the
		// box's position with z set to -100.
		goTreasureContents = GameObject.Instantiate(goMapObjParent) as GameObject;
		goTreasureContents.transform.parent = goGrid.transform;
		goTreasureContents.transform.localPosition = vecPos;
		goTreasureContents.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		goTreasureContents.name = "TreasureContents";
		NGUITools.SetLayer(goTreasureContents, 17);

		ssTreasureContents = goTreasureContents.GetComponent<ChocoboMapObj>().goMapObjBody.GetComponent<ChoSsAnimMng>();
		GameObject ssobj = GameObject.Instantiate(resObj) as GameObject;
		ssobj.transform.parent = goTreasureContents.GetComponent<ChocoboMapObj>().goMapObjBody.transform;
		ssobj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		ssobj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		ssobj.name = "TreasureContents_child";
		NGUITools.SetLayer(ssobj, 17);

		ssTreasureContents.Initialize();
		ssTreasureContents.ChangeAnim(1, 1);
		// The box's own animator is looked up by its "x_y" key, so SetMapObject must have
		// registered the box before this runs.
		dicMapObjectSsMng[name].ChangeAnim(2, 1);
		SoundDrv.PlaySe("se2572");
		// 取得時演出
		yield return 0;
		// The sequence waits until both the contents animation and the box animation have stopped.
		while(ssTreasureContents.IsPlay() || dicMapObjectSsMng[name].IsPlay()){yield return 0;}
		// 中身を描画しつづける
		dicMapObjectSsMng[name].ChangeAnim(1, 0);
		// Mode 0 makes GetItem and PutItem route to the treasure paths.
		getItemMode = 0;
		itemInfoActive = true;
		// The info panel shows the full stock here, while ItemPickUp subtracts the count already
		// captured.
		OnEventItemInfoOpen(dicMapItem[objID].kind, dicMapItem[objID].item_id, dicMapItem[objID].stock);
		MapOperationEnable();
	}

	/// <summary>
	/// スタート時の呼び出し用.
	/// </summary>
	void StartTreasureGet()
	{
		// Starting the coroutine by string name lets it be stopped by the same name with
		// StopCoroutine.
		StartCoroutine("TreasureGet");
	}

	void StartTreasurePut()
	{
		StartCoroutine("TreasureBoxClose");
	}

	/// <summary>
	/// TreasureBoxからアイテムを取る.
	/// </summary>
	/// <returns>The get.</returns>
	IEnumerator TreasureGet()
	{
		itemInfoActive = false;
		isItemGetAnim = true;
		MapOperationDisable();

		int x = ItemPickUpX;
		int y = ItemPickUpY;

		// An entry with no item data just re-enables map operation and exits.
		int objID = mapData.GetObjID(x,y,true);
		if(dicMapItem.ContainsKey(objID))
		{
			// A limit of zero or below means the item cannot be taken, so the box is closed
			// through StartTreasurePut instead.
			if(OnEventItemLimitCheck(dicMapItem[objID].kind, dicMapItem[objID].item_id) <= 0)
			{
				MapOperationEnable();
				isItemGetAnim = false;
				StartTreasurePut();
				yield break;
			}
		}else{
			MapOperationEnable();
			yield break;
		}

		// The box is disabled on the true layer so TreasureBoxOpen rejects it from now on. The
		// cell is queued for upload only once.
		mapData.SetMapObjEnabled(x, y, false, true);
		if(dicMapCaptureUpload.ContainsKey(x+"_"+y) == false)
		{
			MapObjectCaptureUpload mocu = new MapObjectCaptureUpload(x,y);
			dicMapCaptureUpload.Add(x+"_"+y,mocu);
		}
		string name = x + "_" + y;

		if(dicMapItem.ContainsKey(objID))
		{
			ssTreasureContents.ChangeAnim(3, 1);
			yield return 0;
			while(ssTreasureContents.IsPlay()){yield return 0;}
			Destroy(goTreasureContents);
		}
		isItemGet = true;
		// This refreshes the chocobo's marker on the minimap after the take.
		miniMap.SetChocoboPix(nowChipX , nowChipY);

		isItemPickUp = false;
		isItemGetAnim = false;
		yield break;
	}

	/// <summary>
	/// TreasureBoxを閉じる.
	/// </summary>
	/// <returns>The box close.</returns>
	IEnumerator TreasureBoxClose()
	{
		int x = ItemPickUpX;
		int y = ItemPickUpY;
		string name = x + "_" + y;

		// 閉じる前処理
		OnEventItemInfoClose();

		isItemPickUp = false;
		int objID = mapData.GetObjID(x,y,true);

		// The box plays its close animation while the contents play theirs. The box then returns
		// to loop clip 0, and the contents object is destroyed.
		dicMapObjectSsMng[name].ChangeAnim(3, 1);
		ssTreasureContents.ChangeAnim(2, 1);
		yield return 0;
		while(ssTreasureContents.IsPlay() || dicMapObjectSsMng[name].IsPlay()){yield return 0;}
		dicMapObjectSsMng[name].ChangeAnim(0, 0);
		Destroy(goTreasureContents);
		// This clears the isItemAnim flag that PutItem set.
		isItemAnim = false;
	}

	/// <summary>
	/// プレイヤの上のアイテムをUpさせる.
	/// </summary>
	/// <returns>The pick up.</returns>
	IEnumerator ItemPickUp()
	{
		// A pickup is refused during a battle, while battles are queued, while battle enemies
		// remain, or during a floor change. All of these return before MapOperationDisable.
		if(queueBattle.Count > 0 || isBattle || dicBattleEnemy.Count > 0 || gotoNextFloor){Utility.Log("ItemPickUp : isBattle");yield break;}
		// A pickup is also refused while another item, trap or search sequence is running.
		if(isItemPickUp || isItemGetAnim || isTrapEvent || isTrapAnim || isSearch || isSearchAnim){yield break;}
		MapOperationDisable();

		int x = ItemPickUpX = actionChipX;
		int y = ItemPickUpY = actionChipY;
		// The floor-item layer is read here, and the code uses the result without a null check.
		MapObject mobj = mapData.GetMapObj(x, y, false);
		int objID = mobj.objId;
		string name = mobj.x + "_" + mobj.y;

		if(dicMapItem.ContainsKey(objID))
		{
			force_stop = true;
			Utility.Log("ItemPickUp Key = "+name);
			switch(dicMapItem[objID].kind)
			{
			// Kind 25 skips the info panel and goes straight to ItemGet, which also leaves the
			// re-enable of map operation to ItemGet.
			case 25:
				isItemGetAnim = true;
				StartItemGet();
				yield break;
			default:
				isItemPickUp = true;
				// アニメ待ち
				int c = 0;
				while(c < 1){c++;yield return 0;}
				// isPickUp marks the item as held so that StartItemPut can find it and drop it
				// later.
				mobj.isPickUp = true;
				// While held, the item is drawn at z -100. ItemPut returns it to the drop position
				// at z -1.
				dicGoMapObj[name].transform.localPosition = GetObjPos(x,y,-100f);
				chocoboSsAM.ChangeAnim(12, 1);
				dicMapObjectSsMng[name].ChangeAnim(1, 1);
				SoundDrv.PlaySe("se2618");
				getItemMode = 1;

				string key = mobj.x + "_" + mobj.y;
				// The shown count is the stock minus what the server reported as captured on this
				// cell. For example, a stock of 5 with 2 captured shows 3.
				int num = dicMapItem[objID].stock;
				if(dicMapCapture.ContainsKey(key)){
					num -= dicMapCapture[key].num;
				}

				itemInfoActive = true;
				OnEventItemInfoOpen(dicMapItem[objID].kind, dicMapItem[objID].item_id, num);
				yield return 0;
				while(chocoboSsAM.IsPlay() || dicMapObjectSsMng[name].IsPlay()){yield return 0;}
				break;
			}
		}
		// 再実行
		mapActionRecheck = false;	
		// Only the default branch reaches this line; the kind-25 branch exits above.
		MapOperationEnable();
	}


	/// <summary>
	/// スタート時の呼び出し用.
	/// </summary>
	void StartItemGet()
	{
		StartCoroutine("ItemGet");
	}

	/// <summary>
	/// アイテムを拾う.
	/// </summary>
	/// <returns>The get.</returns>
	IEnumerator ItemGet()
	{
		// Closing the info panel first keeps ItemUse from calling PutItem on an item that is being
		// taken.
		itemInfoActive = false;
		isItemGetAnim = true;
		MapOperationDisable();
		int x = ItemPickUpX;
		int y = ItemPickUpY;
		MapObject mobj = mapData.GetMapObj(x, y, false);
		int objID = mobj.objId;

		if(dicMapItem.ContainsKey(objID))
		{
			int kind = dicMapItem[objID].kind;
			// Kind 25 bypasses the limit check. Other kinds that fail it are dropped back through
			// StartItemPut.
			if(kind == 25){
				// 特殊系
			}else{
				if(OnEventItemLimitCheck(dicMapItem[objID].kind, dicMapItem[objID].item_id) <= 0)
				{
					MapOperationEnable();
					isItemGetAnim = false;
					StartItemPut();
					yield break;
				}
			}
		}else{
			MapOperationEnable();
			yield break;
		}

		string name = mobj.x + "_" + mobj.y;

		Utility.Log("ItemGet ID="+objID);
		// The cell is added to the upload queue once, whatever the number of takes.
		if(dicMapCaptureUpload.ContainsKey(name) == false){
			MapObjectCaptureUpload mocu = new MapObjectCaptureUpload(mobj.x, mobj.y);
			dicMapCaptureUpload.Add(name,mocu);
		}

		isItemGet = true;

		bool effectOn = false;
		if(dicMapItem.ContainsKey(objID))
		{
			Utility.Log("ItemGet Key = "+name);
			force_stop = true;
			switch(dicMapItem[objID].kind)
			{
			// Only kind 25 plays the chocobo effect, and its object is removed from the map at
			// once.
			case 25:
				effectOn = true;
				ChocoboJoyStart();
				SoundDrv.PlaySe("se2582");
				RemoveMapObject(name);
				break;
			}
			if(effectOn == true){
				Utility.Log("Item Effect Start ID="+dicMapItem[objID].GetEffectName());
				ChocoboEffectStart("chocoboeff_"+dicMapItem[objID].GetEffectName()+".prefab", 0 , 1);
				yield return 0;
				while(chocoboEffectSsAM.IsPlay()){yield return 0;}
				ChocoboEffectDestroy();
			}else{
				// Other kinds play the take animations and are only hidden. AfterGetItem later
				// decides whether they are removed, based on the server's counts.
				chocoboSsAM.ChangeAnim(13, 1);
				dicMapObjectSsMng[name].ChangeAnim(3, 1);
				yield return 0;
				while(chocoboSsAM.IsPlay() || dicMapObjectSsMng[name].IsPlay()){yield return 0;}
				SetActiveMapObject(name, false);
			}
		}
		miniMap.SetChocoboPix(nowChipX , nowChipY);

		isItemPickUp = false;
		isItemAnim = false;
		isItemGetAnim = false;

		// The chocobo returns to its current base animation in loop mode.
		chocoboSsAM.ChangeAnim((int)eChocoAnim, 0);
	}
	
	

	/// <summary>
	/// Starts the item put.
	/// スタートコルーチン
	/// </summary>
	void StartItemPut()
	{
		// These flags are cleared at once, even though the drop animations started below run on.
		isItemPickUp = false;
		isItemAnim = false;

		// Every object that exists, is valid and is still held gets its own ItemPut coroutine.
		// isPickUp is cleared first so a repeated call does not start a second drop.
		foreach(MapObject mobj in mapData.dicMapObj.Values)
		{
			if(mobj.isExist && !mobj.isInvalid && mobj.isPickUp)
			{
				mobj.isPickUp = false;
				StartCoroutine(ItemPut(mobj.x,mobj.y));
			}
		}
	}

	/// <summary>
	/// アイテムを置く.
	/// </summary>
	/// <returns>The put.</returns>
	IEnumerator ItemPut(int x, int y)
	{
		isItemPut = true;
		// 閉じる前処理
		OnEventItemInfoClose();

		MapObject mobj = mapData.GetMapObj(x, y, false);
		string name = x + "_" + y;
		Utility.Log("ItemPut Key = "+name);
		dicMapObjectSsMng[name].ChangeAnim(2, 1);
		SoundDrv.PlaySe("se2619");
		yield return 0;
		while(dicMapObjectSsMng[name].IsPlay()){yield return 0;}

		// The item moves back to its resting position after the put-down animation ends.
		dicGoMapObj[name].transform.localPosition = GetDropItemPos(x,y,-1f);
		dicMapObjectSsMng[name].ChangeAnim(0, 0);
		isItemPut = false;
	}

	/// <summary>
	/// getItemModeに応じてStartTreasureGet()かStartItemGet()を呼び出す.
	/// </summary>
	public void GetItem()
	{
		// GetItem is ignored during battle, and any getItemMode other than 0 or 1 does nothing.
		if(isBattle){ return ;}
		switch(getItemMode)
		{
		case 0:
			StartTreasureGet();
			break;
		case 1:
			StartItemGet();
			break;
		}
	}


	/// <summary>
	/// すべてのアイテムをプレイヤから落とす.
	/// </summary>
	void PutItem()
	{
		// isItemAnim is cleared again by TreasureBoxClose or by StartItemPut.
		isItemAnim = true;
		switch(getItemMode)
		{
		case 0:
			StartTreasurePut();
			break;
		case 1:
			StartItemPut();
			break;
		}
	}

	void GetItemUpload()
	{
		// With an empty queue, nothing is sent and map operation stays as it is.
		if(dicMapCaptureUpload.Count <= 0)return;

		MapOperationDisable();

		isUpload = true;

		Utility.startIndicator();

		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("x",nowChipX);
		args.Add("y",nowChipY);
		// The queued cells are sent as a single JSON string inside the argument map.
		args.Add("objects",JsonFx.Json.JsonWriter.Serialize(dicMapCaptureUpload.Values));
		args.Add("break_gauge", BreakGauge.GetBreakRate());
		// The break state is sent as the integer 1 or 0.
		args.Add("is_break", BreakGauge.IsBreakActive(true) ? 1 : 0);

		// Map operation stays disabled and isUpload stays set until AfterGetItem finishes. On
		// failure the queue is left intact, so a retry resends the same entries.
		apiAcs.StartAccess(DefineURL.CHOCOBO_GET_ITEM, args, successGetItem, failureGetItem,false,false);
	}

	void GetItemUploadRetry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		// This resends whatever is still queued in dicMapCaptureUpload.
		GetItemUpload();
	}

	/// <summary>
	/// アイテム取得アップロード終了.
	/// </summary>
	/// <param name="retDat">Ret dat.</param>
	void successGetItem(Dictionary<string, object> retDat)
	{
		Utility.endIndicator();
		// Debug mode skips the refresh of user data, shortcuts and the bag icon.
		if(isDebug == false)
		{
			// チョコボデータの随時更新	
			if(retDat.ContainsKey("chocobo_user_data"))
			{
				ChocoboCommon.updateChocoboUserData((Dictionary<string, object>)retDat["chocobo_user_data"]);
			}
			ChocoboUI.Instance.updateShortcut();	
			ChocoboUI.Instance.updateBagIcon();
		}
		// 見つけたItemは、BEFOREで取得する。
		if(retDat.ContainsKey("capture"))
		{
			// The reply's capture list is cast to an array of dictionaries. When it is missing,
			// null is passed so that AfterGetItem still runs its cleanup.
			StartCoroutine(AfterGetItem((Dictionary<string, object>[])retDat["capture"]));
		}else{
			StartCoroutine(AfterGetItem(null));
		}
	}

	void failureGetItem(Dictionary<string, object> retDat)
	{
		Utility.endIndicator();
		if(retDat.ContainsKey("errorCode"))
		{
			// Error code 1 ends the event with a teleport instead of showing the retry window.
			int errorCode = int.Parse(retDat["errorCode"].ToString());
			if(errorCode == 1){
				EventEndTeleportStart();
				return ;
			}
		}
		// The retry button calls GetItemUploadRetry by name on this gameObject.
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, "通信に失敗しました", Vector2.zero, gameObject, "GetItemUploadRetry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
	}

	/// <summary>
	/// アイテムゲット後のMapObj制御.
	/// </summary>
	/// <returns>The item get.</returns>
	IEnumerator AfterGetItem(Dictionary<string, object>[] cap)
	{
		// The sequence waits for any running take animation to finish before map objects are
		// changed.
		while(isItemGetAnim){yield return 0;}

		Utility.Log("AfterGetItem");
		if(cap != null){
		foreach(Dictionary<string, object> cp in cap)
			{
				MapObjectCapture mocp = new MapObjectCapture();
				mocp.x = int.Parse(cp["x"].ToString());
				mocp.y = int.Parse(cp["y"].ToString());
				mocp.type = cp["obj_type"].ToString();
				mocp.num = int.Parse(cp["num"].ToString());
				string key = mocp.x+"_"+mocp.y;
				// Each capture replaces any earlier record for its cell.
				if(dicMapCapture.ContainsKey(key)){
					dicMapCapture[key] = mocp;
				}else{
					dicMapCapture.Add(key, mocp);
				}
				// ここでMapDataを書き換える	
				if(mapData.GetObjType(mocp.x, mocp.y, true) == MapFormat.MapObjectType.item){
					int itemID = mapData.GetObjID(mocp.x, mocp.y, true);
					if(dicMapItem.ContainsKey(itemID) == true)
					{
						string name = mocp.x+"_"+mocp.y;
						// If the stock minus the captured count is zero or less, the object is
						// removed. Otherwise it stays, is shown, and is marked as held so that
						// StartItemPut below drops it back. For example, a stock of 3 with 1
						// captured remains, and a stock of 3 with 3 captured is removed.
						if(dicMapItem[itemID].stock - mocp.num <= 0)
						{
							mapData.SetMapObjExist(mocp.x,mocp.y,false,true);
							RemoveMapObject(name);
						}else{
							mapData.SetMapObjExist(mocp.x,mocp.y,true,true);
							SetActiveMapObject(name, true);
							mapData.GetMapObj(mocp.x, mocp.y, true).isPickUp = true;
						}
					}
				}
			}
		}

		StartItemPut();
		// callback処理
		isUpload = false;	
		// Clearing the queue here means a later upload sends only new takes.
		dicMapCaptureUpload.Clear();
		isLocalSave = true;
		MapOperationEnable();
	}


	/// <summary>
	/// フィールドアイテムを使用する.
	/// </summary>
	public void ItemUse(int kind, int iid, bool save = true)
	{
		// The kind, id and save flag are stored in fields before the lookup, so they are set even
		// when no item matches.
		itemSaveIID = iid;
		itemSaveKind = kind;
		isItemSave = save;
		MapFormat.MapItem useItem = null;
		// The first map item with a matching kind and id is used. If none matches, or the match
		// has no effect_id, nothing happens.
		foreach(MapFormat.MapItem mi in dicMapItem.Values)
		{
			if(mi.kind == kind && mi.item_id == iid){
				useItem = mi;
				break;
			}
		}
		if(useItem == null){return ;}
		if(string.IsNullOrEmpty(useItem.effect_id)){return ;}

		// アイテム情報開いていれば閉じる
		if(itemInfoActive)
		{
			itemInfoActive = false;
			PutItem();
		}
		UseItemAnim(useItem);
	}

	/// <summary>
	/// アイテム情報をUIにも伝達する.
	/// </summary>
	/// <param name="useItem">Use item.</param>
	void UseItemAnim(MapFormat.MapItem useItem)
	{
		// The item's master Type chooses the handler: 1 teleports, 6 reveals the map, 8 relocates
		// nearby enemies, 9 runs Libra, and every other type plays a general effect. Types 1 and 8
		// do not set isLocalSave here.
		switch(MasterData.ChocoboItemData[useItem.item_id].Type)
		{
		case 1:
			UseTelepo();
			break;
		case 6:
			isLocalSave = true;
			StartCoroutine(UseOpenMap());
			break;
		case 8:	
			StartCoroutine(UseDesion());
			break;
		case 9:
			isLocalSave = true;
			StartCoroutine(UseLibra());
			break;
		default:
			isLocalSave = true;
			StartCoroutine(UseGeneralItem(useItem));
			break;
		}
	}

	IEnumerator UseGeneralItem(MapFormat.MapItem useItem)
	{
		MapOperationDisable();
		// The sound and wait run only if the effect started. The effect is destroyed either way,
		// and then the current cell's actions are re-run.
		if(ChocoboEffectStart("chocoboeff_"+useItem.GetEffectName()+".prefab", 0 , 1))
		{
			SoundDrv.PlaySe("se2581");
			ChocoboJoyStart();
			yield return 0;
			while(chocoboEffectSsAM.IsPlay()){yield return 0;}
		}
		ChocoboEffectDestroy();
		MapOperationEnable();

		ObjectActionStart(nowChipX, nowChipY);
	}

	void UseTelepo()
	{
		MapOperationDisable();
		TeleportStart();
	}

	/// <summary>
	/// 周辺のマップチップを開示させる.
	/// </summary>
	/// <returns>The open map.</returns>
	IEnumerator UseOpenMap()
	{
		MapOperationDisable();
		if(itemInfoActive)
		{
			itemInfoActive = false;
			PutItem();
		}
		// The flag that opens the whole minimap is set only when the effect starts. The minimap is
		// redrawn fully either way.
		if(MapFrontEffectStart("chocoboeff_012.prefab", 0 , 1))
		{
			mapData.is_mini_map_all_open = true;
			SoundDrv.PlaySe("se2621");
			ChocoboJoyStart();
			yield return 0;
			
			int c = 0;
			// After 10 frames, the shadow widens partway through the effect.
			while(c < 10){c++;yield return 0;}
			MapShadowWide(true);
			while(mapFrontSsAM.IsPlay()){yield return 0;}
		}
		miniMap.AllDraw(nowChipX , nowChipY);
		isLocalSave = true;
		yield return 0;

		MapFrontEffectDestroy();
		MapOperationEnable();

		ObjectActionStart(nowChipX, nowChipY);
	}

	/// <summary>
	/// 周辺のエネミーの位置を開示させる.
	/// </summary>
	/// <returns>The desion.</returns>
	IEnumerator UseDesion()
	{
		MapOperationDisable();
		if(itemInfoActive)
		{
			itemInfoActive = false;
			PutItem();
		}

		if(MapFrontEffectStart("chocoboeff_012.prefab", 0 , 1)){
			ChocoboJoyStart();
		}


		// The twelve offsets are the four adjacent cells, the four cells two steps away in
		// straight lines, and the four diagonals.
		int[,] points = new int[,] {
			{ 0, -1},	// 	↑
			{ 1,  0},	// →
			{ 0,  1},	// ↓
			{-1,  0},	// ←
			{ 0, -2},	//	↑↑
			{ 2,  0},	// →→
			{ 0,  2},	// ↓↓
			{-2,  0},	// ←←
			{-1, -1},	// ↖
			{ 1,  1},	// ↘
			{-1,  1},	// ↙
			{ 1, -1},	// ↗
		};
		// This lookup requires chocoboeff_013.prefab to be loaded already.
		GameObject resObj = dicEffectAsset["chocoboeff_013.prefab"];
		lisTargetEnemy.Clear();
		bool first = true;
		for (int i = 0; i < 12; i++) {
			int px = nowChipX + points[i, 0];
			int py = nowChipY + points[i, 1];
			var menemy = GetMapEnemy(px, py);
			if(menemy != null)
			{
				string key = menemy.ix+"_"+menemy.iy;
				// Bosses are left out. Other enemies are added as targets even when hidden, but
				// the marker effect is spawned only when the first child of their body is active.
				if(mapData.GetMapObj(menemy.ix, menemy.iy, true).type != MapFormat.MapObjectType.boss){
					lisTargetEnemy.Add(menemy);
					if(dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjBody.transform.GetChild(0).gameObject.activeSelf)
					{
						{
							GameObject goParts = (GameObject)GameObject.Instantiate(resObj);
							goParts.transform.parent = dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjEffectBehind.transform;
							goParts.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
							goParts.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
							goParts.name = "effect_child";
							NGUITools.SetLayer(goParts, 17);
						
							this.dicMapObjectEffectBehindSsMng[key].Initialize();
							dicMapObjectEffectBehindSsMng[key].ChangeAnim(0,1);

							// Only the first visible target gets the callbacks. Its user data
							// starts the damage step, and its end triggers DesionAnimEnd. The
							// other targets get their callbacks cleared.
							if(first)
							{
								SoundDrv.PlaySe("se2664");
								Utility.Log("Desion Target Set");
								first = false;
								isLibraTarget = true;
								dicMapObjectEffectBehindSsMng[key].FuncPlayEnd = new ChoSsAnimMng.callbackPlayEnd(this.DesionAnimEnd);
								dicMapObjectEffectBehindSsMng[key].FuncUserData = new ChoSsAnimMng.callbackUserDataFunc(this.DesionEffect_CallbackUserDataFunc);
							}else{
								dicMapObjectEffectBehindSsMng[key].FuncPlayEnd = null;
								dicMapObjectEffectBehindSsMng[key].FuncUserData = null;
							}
						}
					}
				}
			}
		}
		if(first){ // no visible target took the end callback
			// When a target took the callback, the enable and the re-run happen later in
			// DesionDamageAnimEnd instead of here.
			SoundDrv.PlaySe("se2621");
			yield return 0;
			while(mapFrontSsAM.IsPlay()){yield return 0;}
			MapFrontEffectDestroy();
			isLocalSave = true;
			MapOperationEnable();
			ObjectActionStart(nowChipX, nowChipY);
		}
	}

	private void DesionEffect_CallbackUserDataFunc(GameObject partsObj ,AttributeUserData ssData)
	{
		if(ssData.IsText)
		{
			// Text user data is split on commas. A "Damage" token plays damage clip 5 on every
			// target, and only the first target's end callback leads on to DesionDamageAnimEnd.
			string[] dataText = ssData.Text.Split(',');
			for(int i = 0; i < dataText.Length; i++)
			{
				string key = dataText[i].ToString();
				switch(key.Trim()){
				case "Damage":
					bool first = true;
					foreach(MapEnemy mene in lisTargetEnemy){
						string key2 = mene.ix+"_"+mene.iy;
						dicMapObjectSsMng[key2].ChangeAnim(5, 1);
						if(first){
							first = false;
							dicMapObjectSsMng[key2].FuncPlayEnd = new ChoSsAnimMng.callbackPlayEnd(this.DesionDamageAnimEnd);
						}
					}
					break;
				}
			}
		}
	}
	
	private void DesionAnimEnd()
	{
		Utility.Log("Desion Effect End");
		foreach(MapEnemy mene in lisTargetEnemy){
			string key2 = mene.ix+"_"+mene.iy;
			// All children of each target's behind-effect container are destroyed, iterating from
			// the last child to the first.
			int childNum = dicGoMapObj[key2].GetComponent<ChocoboMapObj>().goMapObjEffectBehind.transform.childCount;
			if(childNum > 0){
				for(int i = childNum-1; i >= 0; i--){
					Destroy(dicGoMapObj[key2].GetComponent<ChocoboMapObj>().goMapObjEffectBehind.transform.GetChild(i).gameObject);
				}
			}
		}
	}

	private void DesionDamageAnimEnd()
	{
		Utility.Log("Desion Enemy Damage End");
		foreach(MapEnemy mene in lisTargetEnemy){
			// Each target gets a random new cell in mode 0, away from the view. Its object is
			// moved if one exists, and the object's key stays on ix/iy, which the relocation does
			// not change.
			EnemyPosChange(mene);
			string key2 = mene.ix+"_"+mene.iy;
			if(dicGoMapObj.ContainsKey(key2))
			{
				dicGoMapObj[key2].transform.localPosition = GetEnemyPos(mene.px,mene.py,-1f);
			}
		}
		foreach(MapEnemy mene in lisTargetEnemy){
			string key2 = mene.ix+"_"+mene.iy;
			dicMapObjectSsMng[key2].ChangeAnim(0, 0);
			dicMapObjectSsMng[key2].FuncPlayEnd = null;
		}
		// This step finishes the Desion use by updating the minimap, removing the front effect,
		// re-enabling map operation and re-running the current cell's actions.
		miniMap.SetChocoboPix(nowChipX , nowChipY);
		isLocalSave = true;
		MapFrontEffectDestroy();
		MapOperationEnable();

		ObjectActionStart(nowChipX, nowChipY);
	}

	/// <summary>
	/// エネミー座標を変更する.
	/// </summary>
	/// <param name="menemy">Menemy.</param>
	/// <param name="mode">Mode.</param>
	private void EnemyPosChange(MapEnemy menemy, int mode = 0)
	{
		int newX = 0;
		int newY = 0;
		int cycleCount = 0;
		// Random cells are tried up to width*height*3 times. When no cell passes, the enemy keeps
		// its current position. collType records only the last rejection reason, for the log.
		int maxCycleCount = mapData.width*mapData.height*3;
		int collType = 0;
		int nX = -1;
		int nY = -1;
		int rLimX = w_num/2;
		int rLimY = h_num/2;

		while(true)
		{
			cycleCount++;
			if(cycleCount > maxCycleCount)
			{
				Utility.Log("Change Pos Not Found");
				Utility.Log("At MW="+mapData.width+" : MY="+mapData.height);
				Utility.Log("At PX="+newX+" : PY="+newY);
				Utility.Log("At NX="+nowChipX+" : NY="+nowChipY+" : W="+rLimX+" : H="+rLimY);
				Utility.Log("At AX="+nX+" : AY="+nY);
				Utility.Log("Continue="+collType);
				newX = menemy.px;
				newY = menemy.py;
				break;
			}
			collType = 0;
			newX = UnityEngine.Random.Range(0, mapData.width);
			newY = UnityEngine.Random.Range(0, mapData.height);
			nX = System.Math.Abs(nowChipX - newX);
			nY = System.Math.Abs(nowChipY - newY);

			if(mode == 0){
				// 描画領域内
				if(nX <= rLimX && nY <= rLimY)
				{
					collType = 1;
					continue;
				}
			}

			// 次に落没アイテムブロック
			int bx = newX / 7;
			// Cells are grouped into blocks of 7. For example, cell (15,9) falls in block (2,1),
			// and a cell is refused when its block is the goal block or the alarm block.
			int by = newY / 7;
			if(bx == mapData.goal_block_x && by == mapData.goal_block_y)
			{
				collType = 3;
				continue;
			}
			if(bx == mapData.alarm_block_x && by == mapData.alarm_block_y)
			{
				collType = 10;
				continue;
			}

			// MapChipで判定
			int mcid = mapData.GetChipID(newX,newY);
			// The chip id must exist in ctd.dicMapChip. Chips that cannot be passed are refused.
			var cm = ctd.dicMapChip[mcid.ToString()];
			if(cm.attr.passable == false)
			{
				collType = 4;
				continue;
			}

			// ふきだし出してはいけないMapObject
			if(CheckOver(newX, newY) == false)
			{
				collType = 5;
				continue;
			}
	
			// エネミー存在チェック
			bool isExist = false;
			// A cell is taken if any enemy stands on it. In mode 1, a cell is also taken if it is
			// any enemy's pending move target.
			foreach(MapEnemy men in dicMapEnemy.Values)
			{
				if(men.px == newX && men.py == newY)
				{
					isExist = true;
					break;
				}else if(mode == 1 && men.move_x == newX && men.move_y == newY){
					isExist = true;
					break;
				}
			}
			if(isExist){
				collType = 6;
				continue;
			}

			// 最後に、プレイヤエネミーアトアイテムの座標を獲得する。
			if(mode == 1){
				// Mode 1 also refuses the player's cell, the cell in nextBlock, and any cell
				// holding a floor object.
				if(nowChipX == newX && nowChipY == newY)
				{
					collType = 7;
					continue;
				}
				if(nextBlock[0] == newX && nextBlock[1] == newY)
				{
					collType = 8;
					continue;
				}
				if(mapData.GetMapObj(newX,newY,false) != null)
				{
					collType = 9;
					continue;
				}
			}
			break;
		}
		Utility.Log("Desion Found Count = "+cycleCount);
		menemy.px = newX;
		menemy.py = newY;
	}

	private bool CheckOver(int x, int y)
	{
		// An empty true-layer cell passes. Treasure, boss, transfer and stairway objects fail, and
		// every other type passes.
		MapObject mo = mapData.GetMapObj(x, y, true);
		if(mo == null){return true;}
		switch(mo.type)
		{
		case MapFormat.MapObjectType.treasure:
		case MapFormat.MapObjectType.boss:
		case MapFormat.MapObjectType.transfer:
		case MapFormat.MapObjectType.stairway:
			return false;
		}
		return true;
	}
}
