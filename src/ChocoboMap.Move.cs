/*
 * Moves the chocobo one map cell at a time and handles the input, battle-end and floor-change
 * events around that movement. Input entry points (MovePress, MovePad, StartNextFloor, queued
 * battles) check busy flags and then call routeSearch, which fills movStack. ChocoboMove then pops
 * one cell per step, checks it with ObjRideOn, and scrolls the chocobo and grid in ticks of about
 * 16 ms until 72 units are covered. It then snaps to the cell, updates enemies, the mini-map and
 * the chips, and fires the arrival hooks. Battle-end coroutines restore the flags and either
 * re-enable operation or set flgEnemyBattleStart so ChocoboMove starts the next queued battle. The
 * rest of the file builds map chip objects and times the chip animations.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// チョコボマップ.
/// </summary>
public partial class ChocoboMap : ChocoboBase
{
	/// <summary>
	/// チョコボ移動制御.
	/// </summary>
	private void ChocoboMove()
	{
		// Step-selection phase, entered only between steps. When a step finishes, is_choco_move
		// turns false, so the next call either pops the next cell or handles the idle case.
		if (false == is_choco_move)
		{

			// The stack is empty, so the route is done or none was set. Queued battles, the
			// full-stop actions and item pickup are handled only here.
			if (0 >= movStack.Count)
			{
				// マップ調査アニメ中.

				if (isSearchAnim)
				{
					// While the search animation plays, both the battle start and the stop actions
					// wait for a later call.
					return;
				}

				// 敵戦闘開始判定
				if (flgEnemyBattleStart && queueBattle.Count > 0)
				{
					// The flag is cleared before the dequeue so each trigger starts only one
					// battle. BattleEndClearCtrl sets it again when more enemies are still queued.
					flgEnemyBattleStart = false;
					// 操作不可
					MapOperationDisable();

					// ポップアップボタンを消しておく
					goSelect.SetActive(false);
					goDNSelect.SetActive(false);

					battleEnemy = (MapFormat.MapEnemy)queueBattle.Dequeue();

					// The object lookup uses the enemy's ix/iy, while the route target below uses
					// its px/py. When GetObjID returns -1, the dequeued enemy is dropped with no
					// route search.
					int kind = mapData.GetObjID(battleEnemy.ix, battleEnemy.iy);
					if (kind != -1)
					{
						// 経路探索.
						selectChipX = battleEnemy.px;
						selectChipY = battleEnemy.py;

						Utility.Log("queueBattle : (" + selectChipX + " , " + selectChipY + ")");

						// The search refills movStack toward the enemy. Clearing is_choco_stop
						// keeps the stop block below from running in this same call.
						routeSearch(false, true);
						is_choco_stop = false;
					}
				}


				// 完全停止時の処理.

				if (is_choco_stop)
				{
					// The business UI comes back only outside debug mode and only when the chocobo
					// is not walking to the next floor.
					if (false == isDebug)
					{
						if (false == gotoNextFloor)
						{
							// チョコビジネスUI活性.
							ChocoboUI.Instance.setEnabled(true);
						}
					}

					// Clearing the flag first means the stop actions run once per arrival, not on
					// every idle frame.
					is_choco_stop      = false;
					ChangeChocomoAnimStay(true);


					// オブジェクトアクション開始.
					ObjectActionStart(nowChipX, nowChipY, true);

					// 終点到達アニメ開始
					EndPointAnim();
				}

				// アイテムゲット.
				if (isItemGet)
				{
					isItemGet = false;
					// The flag is cleared before the upload so the item is uploaded only once.
					GetItemUpload();
				}
			}
			else
			{

				// 1歩先のポイント
				nextBlock = (int[])movStack.Pop();
				// The cell delta has sy negated so that positive means up on screen, because map y
				// grows downward while the snap below uses localPosition.y = -nowChipY*72.
				// Example: from (5,5) to (5,4) gives sx=0 and sy=1, so ScrollSpd.y is positive.
				int sx = nextBlock[0] - nowChipX;
				int sy = -(nextBlock[1] - nowChipY);

				// 移動開始.
				force_stop = false;

				// An open item info panel is closed through PutItem before the chocobo leaves the
				// cell.
				if (itemInfoActive) {
					itemInfoActive = false;
					PutItem();
				}

				// 戦闘防止機能「全てのセルがタラップである」チェック
				if (ObjPassable(nowChipX, nowChipY, true, false))
				{
					// 移動前のリチェックをスキップしている
					if(mapActionRecheck)
					{
						// The object action on the current cell is re-run before leaving only when
						// the cell passes ObjPassable and mapActionRecheck is set. The flag is
						// then forced true so later steps always recheck.
						ObjectActionStart(nowChipX,nowChipY,false);
					}
				}
				mapActionRecheck = true;
				// By operator precedence this reads (ObjRideOn && !force_stop) || gotoNextFloor. A
				// walk to the next floor therefore takes the step even when ObjRideOn rejects the
				// cell.
				if (ObjRideOn(nowChipX + sx, nowChipY - sy, true, false) && !force_stop || gotoNextFloor)
				{
					// Speed per tick is 8 times the multiplier, which ChangeSpd cycles through
					// 1/2/4/8 to give 8/16/32/64. The clamp at 72, one cell, keeps a single tick
					// from passing a whole cell.
					spd = 8f * ChocoboMovSpdMag;

					if ((int)spd > 72)
					{
						spd = 72f;
					}

					is_choco_move = true;

					if (false == isDebug)
					{
						// チョコビジネスUI非活性.
						ChocoboUI.Instance.setEnabled(false);
					}

					// Resetting movframeNext to 0 makes the first timing check true, so the first
					// tick of the step fires on this same call.
					movframeNext = 0;
					movtimeSinceLastFrameUpdate = 0.0f;
					movlastTimeCheck = 0.0f;
					isMovFrame = false;

					// ScrollSpd is the per-tick offset. Example: sx=1, sy=0 at multiplier 1 gives
					// (8,0,0).
					ScrollSpd = new Vector3(sx * spd, sy * spd, 0);


					// キャラクターの向き.
					if (false == isSearch)
					{
						ChangeChocomoAnim(sx, sy, false);
					}

					// Pending battles are dropped at every step start. EnemyCourseSet then plans
					// enemy moves from the chocobo's target cell.
					queueBattle.Clear();
					dicBattleEnemy.Clear();

					if (false == gotoNextFloor)
					{
						// 敵の行き先ポイント
						c_next_pos_x = nextBlock[0];
						c_next_pos_y = nextBlock[1];
						EnemyCourseSet();
					}
				}
				else
				{
					// 移動先の情報が取得出来なかった場合.

					movStack.Clear();

					// The target cell was refused, so the rest of the route is discarded. The
					// chocobo turns toward the refused cell and that cell's object action runs
					// instead, which is how blocked cells with objects react to being walked into.
					spd = 0.0f;
					is_choco_move  = false;
					is_choco_stop  = false;

					if (false == isDebug)
					{
						if (false == gotoNextFloor)
						{
							// チョコビジネスUI活性.
							ChocoboUI.Instance.setEnabled(true);
						}
					}
					ScrollSpd = Vector3.zero;

					// When force_stop ended the step, the facing is left unchanged.
					if (!force_stop)
					{
						Utility.Log("ChangeChocomoAnim movStack Clear");
						ChangeChocomoAnim(sx, sy, true);
					}

					// オブジェクトアクション開始.
					ObjectActionStart(nowChipX + sx, nowChipY - sy, false);

					// 終点到達アニメ開始
					EndPointAnim();
				}
			}
		}


		// Motion phase. It can run in the same call that started the step.
		if ((true == is_choco_move) && (0f < spd))
		{
			// Real elapsed time from realtimeSinceStartup is summed, so Time.timeScale does not
			// affect it, and Max(0) drops negative deltas. A tick fires once the sum reaches
			// movframeNext milliseconds. After the first tick the interval is 16 ms (about 60
			// fps). Each tick moves a fixed spd whatever time passed, so frame drops slow the walk
			// instead of making it jump.
			movtimeSinceLastFrameUpdate = Mathf.Max(0f, movtimeSinceLastFrameUpdate);
			long movnowtimer = (long)(movtimeSinceLastFrameUpdate * 1000.0f);
			if (movnowtimer >= movframeNext)
			{
				movtimeSinceLastFrameUpdate = 0.0f;

				// 60fpsで判定
				movframeNext = 16;
				isMovFrame = true;
			}

			movtimeSinceLastFrameUpdate +=
				Mathf.Max(0f, Time.realtimeSinceStartup - movlastTimeCheck);
			movlastTimeCheck = Time.realtimeSinceStartup;

			if (isMovFrame)
			{
				isMovFrame = false;

				if (false == isSearch)
				{
					// 修正：Z-Fighting解消のためにchocoboのz値を2刻みにした
					goChocobo.transform.localPosition = new Vector3
						(
							goChocobo.transform.localPosition.x + ScrollSpd.x,
							goChocobo.transform.localPosition.y + ScrollSpd.y,
							-(nextBlock[1] * 2) - 1
							);
					// The grid moves opposite to the chocobo so the chocobo stays centred on
					// screen. The same pairing is repeated at the snap.
					goGrid.transform.localPosition = new Vector3(
						-goChocobo.transform.localPosition.x,
						-goChocobo.transform.localPosition.y,
						0f
					);
				}
				if (false == gotoNextFloor)
				{
					EnemyPosMove();
				}
				// One cell is 72 units. At multiplier 1 it takes 9 ticks (8×9=72). At multiplier 4
				// the sum goes 32, 64, 96, so the step ends on the third tick and the 24-unit
				// overshoot is removed by the snap.
				distance += spd;
				bool move_end_flg = false;

				// During a search the sprite is not moved, so distance alone ends the step. A
				// normal step also needs a nonzero ScrollSpd component.
				if (false == isSearch)
				{
					if (ScrollSpd.x != 0.0f && distance >= 72f)
					{
						move_end_flg = true;
					}

					if (ScrollSpd.y != 0.0f && distance >= 72f)
					{
						move_end_flg = true;
					}
				}
				else
				{
					if (distance >= 72f)
					{
						move_end_flg = true;
					}
				}

				// 停止直前
				if (move_end_flg)
				{
					// Arrival: the target cell is committed as the current cell, and the position
					// is snapped to exact grid coordinates.
					distance = 0.0f;
					is_choco_move  = false;
					is_choco_stop  = true;

					nowChipX       = nextBlock[0];
					nowChipY       = nextBlock[1];

					if (false == isSearch)
					{
						last_trap_x     = -1;
						last_trap_y     = -1;
					}

					// Example: cell (3,5) snaps to (216,-360). The z value set by the last tick is
					// kept.
					goChocobo.transform.localPosition = new Vector3
						(
							nowChipX * 72,
							-nowChipY * 72,
							goChocobo.transform.localPosition.z
							);

					goGrid.transform.localPosition = new Vector3(
						-goChocobo.transform.localPosition.x,
						-goChocobo.transform.localPosition.y,
						0f
					);

					if (false == gotoNextFloor)
					{
						EnemyPosSetEnd();
					}

					// ミニマップのキャラクター表示位置を更新する.
					miniMap.SetChocoboPix(nowChipX, nowChipY);

					// DestroyChip and CreateChip run while ScrollSpd still holds this step's
					// direction, which CreateChip reads to pick the edge to fill. ScrollSpd must
					// be zeroed only after them.
					OnEventMovOneStep();

					DestroyChip();
					CreateChip();

					ScrollSpd = Vector3.zero;
					// A search lasts one step cycle. Search sets the flag and it is cleared here
					// on arrival.
					isSearch = false;

					// Runs after nowChipX/Y are committed, so dropped items follow the enemy
					// positions that EnemyPosSetEnd set for this arrival.
					dropItemRePosition();

					if (false == isDebug)
					{
						if (false == gotoNextFloor)
						{
							// チョコビジネスUI活性.
							ChocoboUI.Instance.setEnabled(true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 向いているアニメ変更
	/// </summary>
	/// <param name="sx">マップのX座標の増減.</param>
	/// <param name="sy">マップのY座標の増減.</param>
	/// <param name="stay">停止中の場合 <c>true</c>.</param>
	private void ChangeChocomoAnim(int sx, int sy, bool stay)
	{
		// The axis with the larger absolute delta wins. Ties, including (0,0), go to the vertical
		// branch, where sy<=0 means front. Examples: (1,0) gives right (3), (0,1) gives back (0),
		// (0,0) gives front (1). chocoDir is stored so ChangeChocomoAnimStay can restore the pose
		// later.
		eChocoAnim = eChocoboAnim.StayF;

		if (Mathf.Abs(sx) > Mathf.Abs(sy))
		{
			if (0 < sx)
			{
				chocoDir = 3;	// 右
				if (stay)
				{
					eChocoAnim = eChocoboAnim.StayR;
				}
				else
				{
					eChocoAnim = eChocoboAnim.StayR;
				}
			}
			else
			{
				chocoDir = 2;	// 左
				if (stay)
				{
					eChocoAnim = eChocoboAnim.StayL;
				}
				else
				{
					eChocoAnim = eChocoboAnim.StayL;
				}
			}
		}
		else
		{
			if (0 < sy)
			{
				chocoDir = 0;	// 後ろ
				if (stay)
				{
					eChocoAnim = eChocoboAnim.StayB;
				}
				else
				{
					eChocoAnim = eChocoboAnim.StayB;
				}
			}
			else
			{
				chocoDir = 1;	// 前
				if (stay)
				{
					eChocoAnim = eChocoboAnim.StayF;
				}
				else
				{
					eChocoAnim = eChocoboAnim.StayF;
				}
			}
		}

		chocoboSsAM.ChangeAnim((int)eChocoAnim);

	}

	/// <summary>
	/// チョコボ向いているアニメ変更ストップ時
	/// </summary>
	/// <param name="stay">停止中の場合 <c>true</c>.</param>
	private void ChangeChocomoAnimStay(bool stay)
	{
		// Restores the standing pose from the stored chocoDir. A value outside 0–3 leaves the
		// front pose.
		eChocoAnim = eChocoboAnim.StayF;

		switch (chocoDir)
		{
		case 0:	// 後ろ
			if (stay)
			{
				eChocoAnim = eChocoboAnim.StayB;
			}
			else
			{
				eChocoAnim = eChocoboAnim.StayB;
			}
			
			break;

		case 1:	// 前
			if (stay)
			{
				eChocoAnim = eChocoboAnim.StayF;
			}
			else
			{
				eChocoAnim = eChocoboAnim.StayF;
			}
			break;

		case 2:	// 左
			if (stay)
			{
				eChocoAnim = eChocoboAnim.StayL;
			}
			else
			{
				eChocoAnim = eChocoboAnim.StayL;
			}
			break;

		case 3:	// 右
			if (stay)
			{
				eChocoAnim = eChocoboAnim.StayR;
			}
			else
			{
				eChocoAnim = eChocoboAnim.StayR;
			}
			break;
		}
		chocoboSsAM.ChangeAnim((int)eChocoAnim);
	}

	/// <summary>
	/// マップの操作を可能にする.
	/// </summary>
	public void MapOperationEnable()
	{
		// MovRelease snaps the selection back to the current cell, so a touch held during the
		// disabled period does not start a route once input returns. Only the enable path hides
		// the mask.
		Utility.Log("MapOperationEnable");
		isTapOK = true;
		isReCrickOK = true;
		SetActiveMask( false );
		ChocoboMonsterPopUp.btnEnable = true;
		ChocoboMiniMap.btnEnable = true;
		MovRelease();

		if (false == isDebug)
		{
			Utility.Log("ChocoboUI True");
			ChocoboUI.Instance.setEnabled(true);
		}
	}

	/// <summary>
	/// マップの操作を不可にする.
	/// </summary>
	public void MapOperationDisable()
	{
		// Paired with MapOperationEnable, but it leaves the mask state alone.
		Utility.Log("MapOperationDisable");
		isTapOK = false;
		isReCrickOK = false;
		ChocoboMonsterPopUp.btnEnable = false;
		ChocoboMiniMap.btnEnable = false;
		MovRelease();

		if (false == isDebug)
		{
			Utility.Log("ChocoboUI False");
			ChocoboUI.Instance.setEnabled(false);
		}
	}

	/// <summary>
	/// マップの周りの操作不可オブジェクトの操作を可能にする.
	/// </summary>
	public void MapBtnEnable()
	{
		// Only turns the pad colliders on or off. Tap and button flags are left to
		// MapOperationEnable/Disable.
		mapPad.SetPadColliderActive(true);
	}

	/// <summary>
	/// マップの周りの操作不可オブジェクトの操作を不可にする.
	/// </summary>
	public void MapBtnDisable()
	{
		mapPad.SetPadColliderActive(false);
	}

	/// <summary>
	/// 移動先が次の層へ進む扉/職員用出入り口の場合、ダイアログを表示する
	/// </summary>
	/// <returns>The next floor.</returns>
	/// <param name="type">Type.</param>
	private IEnumerator CheckNextFloor(MapFormat.MapObjectType type)
	{
		// Nothing is asked during an item pickup.
		if(isItemPickUp)
		{
			yield break;
		}

		// 操作不可
		MapOperationDisable();
		string message = string.Empty;
		switch(type)
		{
			case MapFormat.MapObjectType.stairway:
				message = "次の層へ進みますか？";
				break;
			case MapFormat.MapObjectType.transfer:
				message = "脱出しますか？";
				break;
			default:
				yield break;
		}

		// Waits 10 frames before opening the dialog.
		int cnt = 0;
		while( cnt < 10 )
		{
			cnt++;
			yield return 1;
		}

		// The dialog buttons call back by method name on this GameObject, so renaming
		// StartNextFloor or SelectNo breaks the buttons.
		Utility.dispUtilityWindow( MenuCommon.WindowType.YES_NO, message, Vector2.zero,
								  this.gameObject, "StartNextFloor", "はい",
								  this.gameObject, "SelectNo", "いいえ",
								  false, "プレミアムメモリアを返喚する", true);
	}

	/// <summary>
	/// 次の層へポータル開始.
	/// </summary>
	private void StartNextFloor()
	{
		// gotoNextFloor is set before routeSearch, so ChocoboMove accepts the door cell even when
		// ObjRideOn refuses it and skips enemy updates on the way. Operation is enabled around the
		// search and disabled again afterwards.
		SoundDrv.PlaySe("se1001");	//ok
		MapOperationEnable();
		gotoNextFloor = true;

		selectChipX = actionChipX;
		selectChipY = actionChipY;

		// 経路探索
		routeSearch(true, false);

		// 操作不可
		MapOperationDisable();

		Utility.HideUtilityWindow();
	}

	/// <summary>
	/// ユーザー選択：いいえ.
	/// </summary>
	private void SelectNo()
	{
		SoundDrv.PlaySe("se1001");	//ok
		MapOperationEnable();
		Utility.HideUtilityWindow();
	}

	/// <summary>
	/// 次の層へポータル準備.
	/// </summary>
	/// <returns>The floor.</returns>
	private IEnumerator NextFloor()
	{
		// The flag is cleared first, then the fade-out runs. The floor is torn down only after the
		// fade ends and the API semaphore is released, so no chip is destroyed while a request is
		// still in flight.
		gotoNextFloor = false;

		choFade.InitFadeOut();
		choFade.FadeOutStrat();
		SoundDrv.PlaySe("se2573");	//ok

		while (ChocoboFade.FadeStat.out_end != choFade.GetStat)
		{
			yield return 1;
		}

		while (true == API_Access.AccessSemaphore)
		{
			yield return 1;
		}

		DestroyChipAll();
		miniMap.DestroyTex();

		// 次の層へ処理.
		OnEventMapClear();

		if (true == isDebug)
		{
			DebugMapInit(null);
		}
	}

	/// <summary>
	/// 戦闘終了処理
	/// </summary>
	/// <param name="stat">終了ステータス</param>
	public void BattleEnd(int stat)
	{
		// The shadow is made wide when the whole mini-map is open and narrow otherwise.
		if (mapData.is_mini_map_all_open)
		{
			MapShadowWide(true);
		}
		else
		{
			MapShadowWide(false);
		}

		ItemAnimReset();
		EnemyWarpReset();

		// Clear, dead and revive run as coroutines started by name. Escape resets the flags at
		// once and re-enables operation.
		switch ((eBattleEndStat)stat)
		{
		case eBattleEndStat.clear:
			StartCoroutine("BattleEndClearCtrl");
			break;
		case eBattleEndStat.dead:
			StartCoroutine("BattleEndDeadCtrl");
			break;
		case eBattleEndStat.revive:
			StartCoroutine("BattleEndReviveCtrl");
			break;
		case eBattleEndStat.escape:
			Utility.Log("BattleEnd escape");
			MapOperationEnable();
			isLocalSave = true;
			isBattle = false;
			isItemPickUp = false;
			isItemAnim = false;
			ChocoboMonsterPopUp.InitSelectID();
			break;
		}
	}

	/// <summary>
	/// 戦闘終了時 クリアアニメ
	/// </summary>
	/// <returns>The end clear control.</returns>
	private IEnumerator BattleEndClearCtrl()
	{
		// The object type is read before SetMapObjExist clears the object, because the switch
		// below depends on it. "x_y" is the key shared by dicMapEnemy, dicMapObjectSsMng and
		// dicGoMapObj.
		isLocalSave = true;
		MapOperationDisable();
		int x = battleEnemy.ix;
		int y = battleEnemy.iy;

		ResetEnemyIcon(x, y);


		MapFormat.MapObjectType type = mapData.GetObjType(x, y);

		mapData.SetMapObjExist(x, y, false);

		string name = x + "_" + y;

		// 敵ルール
		bool isItemDrop = false;
		if (true == dicMapEnemy.ContainsKey(name))
		{
			// An enemy of Kind 2 drops its linked item once its death animation has ended.
			if (2 == dicMapEnemy[name].Kind)
			{
				// アイテムドロップ.
				isItemDrop = true;
			}
			dicMapEnemy.Remove(name);
		}
		else
		{
			Utility.LogWarning("Battle End Not Found MapEnemy");
		}

		int cnt = 0;

		// Waits 30 frames before the death animation.
		while (cnt < 30)
		{
			cnt++;
			yield return 1;
		}

		int animID = 2;
		switch (type)
		{
		case MapFormat.MapObjectType.enemy:
			animID = 2;
			SoundDrv.PlaySe("se2579");	//Monster death
			break;
		case MapFormat.MapObjectType.boss:
			animID = 3;
			SoundDrv.PlaySe("se2580");	//Boss monster death
			break;
		// Other object types get no death animation. Operation comes back and the coroutine ends
		// without the post-battle event.
		default:
			MapOperationEnable();
			yield break;
		}

		if (true == dicMapObjectSsMng.ContainsKey(name))
		{
			dicMapObjectSsMng[name].ChangeAnim(animID, 1);

			// One frame is yielded so the new animation has started before IsPlay is polled.
			yield return 0;

			while (true == dicMapObjectSsMng[name].IsPlay())
			{
				yield return 0;
			}

			RemoveMapObject(name);
		}

		if (isItemDrop)
		{
			// アイテムドロップ.
			int lx = mapData.GetMapObj(x, y).link_x;
			int ly = mapData.GetMapObj(x, y).link_y;

			string di_name = lx + "_" + ly;
			if (null != mapData.GetMapObj(lx, ly))
			{
				// The linked object becomes a normal item. It is shown at (-100,-100) for one
				// frame and then moved to its drop position, where the drop animation 4 plays
				// before it returns to idle animation 0.
				mapData.GetMapObj(lx, ly).type = MapFormat.MapObjectType.item;

				dicGoMapObj[di_name].GetComponent<ChocoboMapObj>().goMapObjBody.SetActive(true);
				dicGoMapObj[di_name].transform.localPosition = GetObjPos(-100, -100, -1.0f);
				dicGoMapObj[di_name].GetComponent<ChocoboMapObj>().goMapObjBody.transform.GetChild(0).gameObject.SetActive(true);
				if (0 < dicGoMapObj[di_name].GetComponent<ChocoboMapObj>().goMapObjEffect.transform.childCount)
				{
					dicGoMapObj[di_name].GetComponent<ChocoboMapObj>().goMapObjEffect.transform.GetChild(0).gameObject.SetActive(true);
				}
				yield return 0;

				mapData.GetMapObj(lx, ly).isInvalid = false;
				dicGoMapObj[di_name].transform.localPosition = GetDropItemPos(lx, ly, -1.0f);
				dicMapObjectSsMng[di_name].ChangeAnim(4, 1);
				SoundDrv.PlaySe("se2721");	//Drop animal meat
				isLocalSave = true;
				yield return 0;

				while (true == dicMapObjectSsMng[di_name].IsPlay())
				{
					yield return 0;
				}

				dicMapObjectSsMng[di_name].ChangeAnim(0, 0);

			}
		}

		miniMap.SetChocoboPix(nowChipX, nowChipY);
		OnEventAfterBattleAnimEnd(0);

		isItemPickUp = false;
		isItemAnim = false;
		isBattle = false;

		// When more enemies are queued, operation stays disabled and flgEnemyBattleStart makes
		// ChocoboMove start the next battle. Otherwise input returns and the current cell's action
		// runs.
		if (queueBattle.Count > 0)
		{
			flgEnemyBattleStart = true;
		}
		else
		{
			MapOperationEnable();
			dicBattleEnemy.Clear();

			ObjectActionStart(nowChipX, nowChipY, false);
		}
	}

	/// <summary>
	/// 戦闘終了時 死亡クローズアップアニメ
	/// </summary>
	/// <returns>The end dead control.</returns>
	private IEnumerator BattleEndDeadCtrl()
	{
		// 操作不可
		MapOperationDisable();

		// ミニマップ非表示.
		miniMap.SetMapViewActive(false);

		// The queued battles are discarded, and operation is never re-enabled here. After the
		// injury animation 10 ends, the event is sent with code 1.
		queueBattle.Clear();
		flgEnemyBattleStart = false;

		chocoboSsAM.ChangeAnim(10, 1);

		SoundDrv.PlaySe("se2576");	//Chocobo injury
		yield return 0;

		// アニメ終了待ち.
		while (true == chocoboSsAM.IsPlay())
		{
			yield return 0;
		}

		OnEventAfterBattleAnimEnd(1);
	}

	/// <summary>
	/// 戦闘終了時 敗北アニメ
	/// </summary>
	/// <returns>The end revive control.</returns>
	private IEnumerator BattleEndReviveCtrl()
	{
		// 操作不可.
		MapOperationDisable();

		// Sequence: injury animation 10, then the warp effect, then revival animation 11, then
		// animation 4, then the event with code 2. Each stage waits for the previous animation to
		// finish. Operation is not re-enabled here.
		queueBattle.Clear();
		flgEnemyBattleStart = false;
		isBattle = false;

		chocoboSsAM.ChangeAnim(10, 1);
		SoundDrv.PlaySe("se2576");	//Chocobo injury
		yield return 0;

		// アニメ終了待ち.
		while (true == chocoboSsAM.IsPlay())
		{
			yield return 0;
		}

		ChocoboEffectStart("chocoboeff_010.prefab");
		SoundDrv.PlaySe("se2577");	//Warp to original place
		yield return 0;

		// アニメ終了待ち.
		while (true == chocoboEffectSsAM.IsPlay())
		{
			yield return 0;
		}

		ChocoboEffectDestroy();

		chocoboSsAM.ChangeAnim(11, 1);
		SoundDrv.PlaySe("se2578");	//Revival
		yield return 0;

		// アニメ終了待ち.
		while (true == chocoboSsAM.IsPlay())
		{
			yield return 0;
		}

		chocoboSsAM.ChangeAnim(4);

		OnEventAfterBattleAnimEnd(2);

		isItemPickUp = false;
		isItemAnim = false;

		dicBattleEnemy.Clear();

		ObjectActionStart(nowChipX, nowChipY, false);
	}

	private void dropItemRePosition()
	{

		// For each existing item_d whose linked enemy object still exists, the item is marked
		// invalid and moved to that enemy's px/py when the cell is free. isInvalid is set before
		// checkObjectPos, so the item does not block its own move.
		foreach (MapFormat.MapObject obj in mapData.dicMapObj.Values)
		{
			if (MapFormat.MapObjectType.item_d != obj.type)
			{
				continue;
			}
			if (!obj.isExist)
			{
				continue;
			}

			string name = obj.link_x + "_" + obj.link_y;
			if (!mapData.dicMapObj.ContainsKey(name))
			{
				continue;
			}
			if (!mapData.dicMapObj[name].isExist)
			{
				continue;
			}

			MapFormat.MapEnemy me = dicMapEnemy[name];
			obj.isInvalid = true;
			if (true == checkObjectPos(me.px, me.py))
			{
				obj.px = me.px;
				obj.py = me.py;
			}
		}
	}

	private bool checkObjectPos(int x, int y)
	{
		// Returns false when any existing item, or any still-valid item_d, sits at (x,y). With no
		// match, or an empty dictionary, it returns true.
		foreach (MapFormat.MapObject obj in mapData.dicMapObj.Values)
		{
			if (!obj.isExist)
			{
				continue;
			}

			switch (obj.type)
			{
			case MapFormat.MapObjectType.item:
				if (obj.px == x && obj.py == y)
				{
					return false;
				}
				break;
			case MapFormat.MapObjectType.item_d:
				if (false == obj.isInvalid && obj.px == x && obj.py == y)
				{
					return false;
				}
				break;
			default:
				break;
			}
		}

		return true;
	}

	/// <summary>
	/// 処理中に操作しているF点をリリースする.
	/// </summary>
	public void MovRelease()
	{
		// Cancels any press in progress by pointing the selected and next cells at the current
		// cell and clearing the press wait.
		isMapPress = false;
		selectChipX = nextChipX = nowChipX;
		selectChipY = nextChipY = nowChipY;
		chipPressCnt = 0;
	}

	/// <summary>
	/// チップ押下.
	/// </summary>
	private void MovePress()
	{
		// マップが操作可能かどうか.
		if (false == isTapOK)
		{
			// Gates run in order: tap allowed, press held, and not moving.
			return;
		}

		// タッチ.
		if (false == isMapPress)
		{
			return;
		}

		// チョコボ移動中.
		if (true == is_choco_move)
		{
			return;
		}

		// 押下時ウェイト.
		if (0 < chipPressCnt)
		{
			// After a route starts, 10 calls that pass the gates must go by before another press
			// is taken. The counter counts down only on those calls.
			chipPressCnt--;
			return;
		}

		selectChipX = nextChipX;
		selectChipY = nextChipY;

		// Pressing the current cell is ignored and leaves the counter at 0.
		if (selectChipX == nowChipX && selectChipY == nowChipY)
		{
			return;
		}
		chipPressCnt = 10;

		Utility.Log("MovePress : select = (" + selectChipX + " , " + selectChipY +")");

		// 経路探索
		routeSearch(true, false);
	}

	/// <summary>
	/// パッド押下.
	/// </summary>
	/// <param name="x">x方向移動cell数</param>
	/// <param name="y">y方向移動cell数</param>
	public void MovePad(int x,int y)
	{
		// マップが操作不可能の場合.
		if (false == isTapOK)
		{
			// Same busy gates as Search, but a pad press is accepted while moving. In that case
			// the new route replaces the old one and the facing is left alone.
			return;
		}

		// 通信中は実行しない.
		if (true == API_Access.AccessSemaphore)
		{
			return;
		}

		// ルールブック更新中.
		if (true == isUpload)
		{
			return;
		}

		// アイテムゲット中.
		if (true == isItemGet)
		{
			return;
		}

		// アイテムゲット中(アニメ)
		if (true == isItemGetAnim)
		{
			return;
		}

		// 戦闘中.
		if (queueBattle.Count > 0)
		{
			return;
		}

		// トラップ発動中.
		if (true == isTrapEvent)
		{
			return;
		}

		// マップ調査中.
		if (true == isSearch)
		{
			return;
		}

		// マップ調査アニメ中.
		if (true == isSearchAnim)
		{
			return;
		}


		// isMapPress is cleared so the touch path in MovePress does not act on the same frame.
		isMapPress = false;
		selectChipX = nowChipX + x;
		selectChipY = nowChipY + y;

		// 前回と違う位置のパッドが押された場合.
		bool isDiffPos = false;
		if (selectChipX != nextChipX || selectChipY != nextChipY)
		{
			isDiffPos = true;
		}

		nextChipX = selectChipX;
		nextChipY = selectChipY;

		if (false == is_choco_move && false == isItemPickUp && 0 >= dicBattleEnemy.Count)
		{
			// Pad y is in map cells and the animation expects screen-up as positive, so y is
			// negated. Example: pad (0,-1) gives sy=1, so the chocobo faces back.
			ChangeChocomoAnim(x, -y, false);
		}

		// チョコボ専門技は解除.
		if (false == isDebug)
		{
			ChocoboUI.Instance.itemShortcut.removeFocus();
		}

		// 経路探索
		routeSearch(false, false);

		// The wrong-destination sound plays only for a new pad direction or after a release.
		// Holding a blocked direction does not repeat it.
		if(true == isNotMove)
		{
			isNotMove = false;
			if(false == isItemPickUp)
			{
				if(true == isDiffPos || true == isPadRelease)
				{
					SoundDrv.PlaySe("se2622");	//Wrong Address
					Utility.Log("Play SE 2622");
				}
			}
		}
		// Reset on every call, so a release counts only for the next press.
		isPadRelease = false;
	}

	/// <summary>
	/// パッドからの入力が離されたかどうか.
	/// </summary>
	public void PadRelease()
	{
		isPadRelease = true;
	}

	/// <summary>
	/// マップ調査スタート.
	/// </summary>
	public void Search()
	{
		// マップが操作不可能の場合.
		if (false == isTapOK)
		{
			return;
		}

		// 通信中は実行しない.
		if (true == API_Access.AccessSemaphore)
		{
			return;
		}

		// ルールブック更新中.
		if (true == isUpload)
		{
			return;
		}

		// アイテムゲット中.
		if (true == isItemGet)
		{
			return;
		}

		// アイテムゲット中(アニメ)
		if (true == isItemGetAnim)
		{
			return;
		}

		// 戦闘中.
		if (queueBattle.Count > 0)
		{
			return;
		}

		// トラップ発動中.
		if (true == isTrapEvent)
		{
			return;
		}

		// マップ調査中.
		if (true == isSearch)
		{
			return;
		}

		// マップ調査アニメ中.
		if (true == isSearchAnim)
		{
			return;
		}

		// ちょこぼー移動中
		if (is_choco_move)
		{
			return;
		}

		// ちょこぼー移動中
		if (movStack.Count > 0)
		{
			return;

		}

		// isSearch stays true until ChocoboMove's next arrival clears it, and it blocks further
		// searches and pad input until then.
		isSearch = true;

		TrapSearch();

		Utility.Log("Search Map");
	}

	/// <summary>
	/// 移動スピード変更 1/2/4/8
	/// </summary>
	/// <returns>変更後のスピード倍率</returns>
	private int ChangeSpd()
	{

		// Cycles 1→2→4→8→1. Any other value is left unchanged.
		switch (ChocoboMovSpdMag)
		{
		case 1:		ChocoboMovSpdMag = 2;	break;
		case 2:		ChocoboMovSpdMag = 4;	break;
		case 4:		ChocoboMovSpdMag = 8;	break;
		case 8:		ChocoboMovSpdMag = 1;	break;
		}

		return ChocoboMovSpdMag;
	}

	private bool SwitchBattleIgnore()
	{
		// Flips the flag and returns the new value.
		isBattleIgnore = !isBattleIgnore;
		return isBattleIgnore;
	}

	/// <summary>
	/// マップを開封薬でオープンする
	/// </summary>
	private void AllMiniMapOpen()
	{
		// The open-map coroutine starts with no tap gate, unlike the other item helpers below.
		StartCoroutine(UseOpenMap());
	}

	/// <summary>
	/// トラップを検知薬で検知する
	/// </summary>
	private void DebugLibra()
	{
		if (!isTapOK)
		{
			return;
		}
		// Does nothing while the map is not operable.
		StartCoroutine(UseLibra());
	}

	/// <summary>
	/// モンスターを鑑定薬で鑑定する
	/// </summary>
	private void DebugDesion()
	{
		if (!isTapOK)
		{
			return;
		}
		// Does nothing while the map is not operable.
		StartCoroutine(UseDesion());
	}

	/// <summary>
	/// エフェクトチェック用定
	/// </summary>
	private void EffectCheck(string effect_id)
	{
		if (!isTapOK)
		{
			return;
		}
		// Does nothing while the map is not operable.
		StartCoroutine(EffectAnimCntrl(effect_id));
	}

	/// <summary>
	/// エフェクト制御
	/// </summary>
	/// <returns>The anim cntrl.</returns>
	/// <param name="effect_file_name">Effect file name.</param>
	private IEnumerator EffectAnimCntrl(string effect_file_name)
	{
		// 操作不可
		MapOperationDisable();

		// When the effect does not start, the wait is skipped, but operation is still re-enabled.
		if(ChocoboEffectStart(effect_file_name, 0, 1, DebugEffect_CallbackUserDataFunc))
		{
			SoundDrv.PlaySe("se2581");	//Chocobo Deals Damage
			yield return 0;

			// アニメ終了待ち.
			while (true == chocoboEffectSsAM.IsPlay())
			{
				yield return 0;
			}
		}

		MapOperationEnable();
	}

	/// <summary>
	/// (デバッグ用)エフェクトのユーザーデータコールバック関数
	/// </summary>
	/// <param name="partsObj"></param>
	/// <param name="ssData"></param>
	private void DebugEffect_CallbackUserDataFunc(GameObject partsObj, Library_SpriteStudio.Data.AttributeUserData ssData)
	{
		if (ssData.IsText)
		{
			// User data is comma-separated and each word is trimmed. Every "Damage" word calls
			// ChocoboDamageStart once, and other words are ignored.
			string[] words = ssData.Text.Split(',');

			for (int i = 0; i < words.Length; i++)
			{
				 var word = words[i] as string;
				 var nw = word.Trim();
				switch(nw)
				{
				case "Damage":
					Utility.Log("SS UserData Callback Damage");
					ChocoboDamageStart(); // HPが減る
					break;
				}
			}
		}
	}

	/// <summary>
	/// (デバッグ用)次の階層へ移動させる
	/// </summary>
	private void DebugNextFloor()
	{
		// At or past the last floor it teleports instead of advancing.
		if (mapData.disp_floor >= mapData.disp_max_floor)
		{
			TeleportStart();
		}
		else
		{
			StartCoroutine("NextFloor");
		}
	}

	/// <summary>
	/// チップのアニメパターンをロードして、制御を作成する.
	/// </summary>
	private void AnimLoad()
	{
		// Controls are built only when at least one chip is animated.
		bool isAnimating = false;
		foreach (MapFormat.ChipData chip in ctd.dicMapChip.Values)
		{
			if (true == chip.attr.is_anim)
			{
				isAnimating = true;
				break;
			}
		}
		if (false == isAnimating)
		{
			return;
		}

		// There is one control per tag, shared by every animation with that tag, so chips with the
		// same tag change frames together. Tags already present are kept.
		foreach (MapFormat.ChipAnim chipAnim in dicChipAnim.Values)
		{
			if (false == dicChipAnimCtrl.ContainsKey(chipAnim.tag))
			{
				MapFormat.ChipAnimControll anim = new MapFormat.ChipAnimControll();

				anim.tag = chipAnim.tag;
				anim.animIndex = 0;
				anim.frameNext = 0;
				anim.timeSinceLastFrameUpdate = 0.0f;
				anim.lastTimeCheck = 0.0f;
				anim.tmpChipAnim = chipAnim;

				dicChipAnimCtrl.Add(chipAnim.tag, anim);
			}
		}
	}
	/// <summary>
	/// チップのアニメパターンを更新する.
	/// </summary>
	private void AnimUpdate()
	{
		if (null == dicChipAnimCtrl || 0 >= dicChipAnimCtrl.Count)
		{
			return;
		}

		foreach (MapFormat.ChipAnimControll chipAnim in dicChipAnimCtrl.Values)
		{
			// Uses the same real-time pacing as ChocoboMove. Because frameNext starts at 0, the
			// first call advances the index from 0 to 1 at once.
			chipAnim.timeSinceLastFrameUpdate = Mathf.Max(0f, chipAnim.timeSinceLastFrameUpdate);
			long animNowTimer = (long)(chipAnim.timeSinceLastFrameUpdate * 1000.0f);
			if (animNowTimer >= chipAnim.frameNext)
			{
				chipAnim.timeSinceLastFrameUpdate = 0.0f;
				chipAnim.animIndex++;
				if(chipAnim.animIndex >= chipAnim.tmpChipAnim.sprList.Count)
				{
					chipAnim.animIndex = 0;
				}
				// The frame count becomes milliseconds at 60 fps using integer division. Example:
				// 6 frames gives 100 ms, and 1 frame gives 16 ms.
				chipAnim.frameNext = chipAnim.tmpChipAnim.sprList[chipAnim.animIndex].frame * 1000 / 60;
			}

			chipAnim.timeSinceLastFrameUpdate +=
				Mathf.Max(0f, Time.realtimeSinceStartup - chipAnim.lastTimeCheck);
			chipAnim.lastTimeCheck = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// マップチップのインスタンスを作成する.
	/// </summary>
	/// <returns>作成したインスタンス.</returns>
	/// <param name="mcid">マップチップID.</param>
	private GameObject chipInstance(int mcid)
	{
		// Chips are keyed by the ID as a string. An unknown ID returns null.
		if (ctd.dicMapChip.ContainsKey(mcid.ToString()))
		{
			if (true == ctd.dicMapChip[mcid.ToString()].attr.is_anim)
			{
				return chipAnimInstance(ctd.dicMapChip[mcid.ToString()].name);
			}
			return chipNoAnimInstance(ctd.dicMapChip[mcid.ToString()].name);
		}
		return null;
	}

	/// <summary>
	/// マップチップのインスタンスを作成する.
	/// </summary>
	/// <returns>作成したインスタンス.</returns>
	/// <param name="name">MapChip.xmlのname属性.</param>
	private GameObject chipNoAnimInstance(string name)
	{
		// Every chip is a copy of goOrg parented to goGrid, so it scrolls with the grid.
		GameObject obj = GameObject.Instantiate(goOrg) as GameObject;
		obj.transform.parent = goGrid.transform;

		UISprite sp         = obj.GetComponent<UISprite>();
		sp.atlas            = chipAtlas;
		sp.spriteName       = name;
		return obj;
	}

	/// <summary>
	/// アニメ用マップチップのインスタンスを作成する.
	/// </summary>
	/// <returns>作成したインスタンス.</returns>
	/// <param name="name">MapChip.xmlのname属性.</param>
	private GameObject chipAnimInstance(string name)
	{
		GameObject obj = GameObject.Instantiate(goOrg) as GameObject;
		obj.transform.parent = goGrid.transform;

		// Needs dicChipAnim to hold the name and AnimLoad to have created the control for its tag.
		ChocoboChipAnim chipA = obj.AddComponent<ChocoboChipAnim>();

		chipA.chipAnim = dicChipAnim[name];
		chipA.chipAnimCtrl = dicChipAnimCtrl[dicChipAnim[name].tag];
		chipA.Set(chipAtlas);

		return obj;
	}

	/// <summary>
	/// 指定位置のマップチップIDを取得する.
	/// </summary>
	/// <returns>マップチップID.</returns>
	private int GetMCID_AtChip(int cx, int cy)
	{
        return mapData.GetChipID(cx, cy);
    }

	/// <summary>
	/// チョコボ座標を元にx,yを求め、スクロール方向の端にマップチップを1列生成する
	/// </summary>
	private void CreateChip()
	{
		// Runs only while isDestroyChip is set. It fills the screen edge the chocobo moved toward,
		// as given by ScrollSpd. chip_lim_x/y are halved to reach the view edge from the chocobo's
		// position, and PosToChip turns that point into a start cell. One column of h_num chips or
		// one row of w_num chips is added, and names already in dicGoChip are skipped.
		float fx;
		float fy;
		int cx;
		int cy;
		int[] ret;

		if (0.0f < ScrollSpd.x && true == isDestroyChip)
		{
			fx = goChocobo.transform.localPosition.x + (chip_lim_x / 2.0f);
			fy = -goChocobo.transform.localPosition.y - (chip_lim_y / 2.0f) + 72f;

			ret = PosToChip((int)fx, (int)fy);
			cx = ret[0];
			cy = ret[1];

			for (int y = 0; y < h_num; y++)
			{
				int yy = cy + y;
				int xx = cx;
				string chipname = "Chip" + xx + "_" + yy;

				if (false == dicGoChip.ContainsKey(chipname))
				{
					GameObject goChip = chipInstance(GetMCID_AtChip(xx, yy));
					goChip.transform.localPosition = GetChipPos(xx, yy);
					goChip.transform.localScale = new Vector3(78f, 78f, 1f);
					goChip.name = chipname;
					goChip.GetComponent<ChocoboChipBtn>().SetChipID(xx, yy);
					dicGoChip.Add(chipname, goChip);

				}
			}
		}
		if (0.0f > ScrollSpd.x && true == isDestroyChip)
		{
			fx = goChocobo.transform.localPosition.x - (chip_lim_x / 2.0f) + 72f;
			fy = -goChocobo.transform.localPosition.y - (chip_lim_y / 2.0f) + 72f;

			ret = PosToChip((int)fx, (int)fy);
			cx = ret[0];
			cy = ret[1];

			for (int y = 0; y < h_num; y++)
			{
				int yy = cy + y;
				int xx = cx;
				string chipname = "Chip" + xx + "_" + yy;

				if (false == dicGoChip.ContainsKey(chipname))
				{
					GameObject goChip = chipInstance(GetMCID_AtChip(xx, yy));
					goChip.transform.localPosition = GetChipPos(xx, yy);
					goChip.transform.localScale = new Vector3(78f, 78f, 1f);
					goChip.name = chipname;
					goChip.GetComponent<ChocoboChipBtn>().SetChipID(xx, yy);
					dicGoChip.Add(chipname, goChip);

					
				}
			}
		}

		if (0.0f < ScrollSpd.y && true == isDestroyChip)
		{
			fx = goChocobo.transform.localPosition.x - (chip_lim_x / 2.0f) + 72f;
			fy = goChocobo.transform.localPosition.y + (chip_lim_y / 2.0f);

			ret = PosToChip((int)fx, (int)fy);
			cx = ret[0];
			cy = ret[1];

			for (int x = 0; x < w_num; x++)
			{
				// For row fills the map y is -cy, since screen y is the negated map y.
				int yy = -cy;
				int xx = cx + x;
				string chipname = "Chip" + xx + "_" + yy;

				if (false == dicGoChip.ContainsKey(chipname))
				{
					GameObject goChip = chipInstance(GetMCID_AtChip(xx, yy));
					goChip.transform.localPosition = GetChipPos(xx, yy);
					goChip.transform.localScale = new Vector3(78f, 78f, 1f);
					goChip.name = chipname;
					goChip.GetComponent<ChocoboChipBtn>().SetChipID(xx, yy);
					dicGoChip.Add(chipname, goChip);

					
				}
			}
		}

		if (0.0f > ScrollSpd.y && true == isDestroyChip)
		{
			fx = goChocobo.transform.localPosition.x - (chip_lim_x / 2.0f) + 72f;
			fy = goChocobo.transform.localPosition.y - (chip_lim_y / 2.0f) + 72f;

			ret = PosToChip((int)fx, (int)fy);
			cx = ret[0];
			cy = ret[1];

			for (int x = 0; x < w_num; x++)
			{
				// For row fills the map y is -cy, as in the upward case above.
				int yy = -cy;
				int xx = cx + x;
				string chipname = "Chip" + xx + "_" + yy;

				if (false == dicGoChip.ContainsKey(chipname))
				{
					GameObject goChip = chipInstance(GetMCID_AtChip(xx, yy));
					goChip.transform.localPosition = GetChipPos(xx, yy);
					goChip.transform.localScale = new Vector3(78f, 78f, 1f);
					goChip.name = chipname;
					goChip.GetComponent<ChocoboChipBtn>().SetChipID(xx, yy);
					dicGoChip.Add(chipname, goChip);

					
				}
			}
		}
	}
}
