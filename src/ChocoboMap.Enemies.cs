/*
 * Runs the enemy turn on the chocobo map and manages the map tiles around the player.
 * EnemyCourseSet sets each enemy's movement type for this turn. It then walks enemies
 * nearest-first to pick a tentative cell through EnemyMovePointSet, EnemyGetAway or
 * routeSearchMonster, which are breadth-first searches over passable chips. A second,
 * farthest-first pass resolves clashes and sets a per-step velocity. EnemyPosMove consumes that
 * velocity, and EnemyPosSetEnd commits move_x and move_y to px and py, queues battles and starts
 * warp coroutines. Warp enemies cycle through WarpStat Disappear, DisappearAnimEnd, Appear and
 * Non, and dicGoMapObj and the animation managers key each enemy by its initial cell "ix_iy".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MapFormat;
using UnityEngine;

public partial class ChocoboMap : ChocoboBase {

	//コールバック

	/**
		チップを削除
	*/
	private void DestroyChip() {
		// The keep rectangle is chip_lim_x by chip_lim_y, centred on the chocobo and shrunk by one
		// 72-unit chip on every side. For example, with the chocobo at x 0 and chip_lim_x 720,
		// leftLim is -288 and rightLim is 288.
		float leftLim	= goChocobo.transform.localPosition.x - chip_lim_x/2 + 72f;
		float rightLim	= goChocobo.transform.localPosition.x + chip_lim_x/2 - 72f;
		float upperLim	= goChocobo.transform.localPosition.y + chip_lim_y/2 - 72f;
		float lowerLim	= goChocobo.transform.localPosition.y - chip_lim_y/2 + 72f;
		// isDestroyChip ends true only if at least one chip is marked for removal in this call.
		lisDtryName.Clear();
		isDestroyChip = false;
		
		//チップの削除
		foreach(var go in dicGoChip.Values) {
			Vector3 v3 = go.transform.localPosition;
			float x1 = v3.x;					//チップの左端
			float x2 = v3.x + 72f;	//チップの右端
			float y1 = v3.y;					//チップの上端
			float y2 = v3.y - 72f;	//チップの下端
			// A chip spans x to x+72 and y-72 to y because its position is its top-left corner and
			// local y falls downward. It is kept when that span overlaps the keep rectangle; every
			// other chip is queued for removal.
			if (leftLim <= x2 && rightLim >= x1 && upperLim >= y2 && lowerLim <= y1) { 
			}else{
				// Names are collected first because a Dictionary cannot be modified while its
				// Values are enumerated. Each name is later used as the key, so every chip's name
				// must equal its dictionary key.
				lisDtryName.Add(go.name);
				if (!isDestroyChip)
					isDestroyChip = true;
			}
		}

		//Key値をListにいれて削除
		foreach(string key in lisDtryName) {
			GameObject tmpGo = dicGoChip[key];		//削除オブジェクトの確保
			dicGoChip.Remove(key);					//Dictionaryからの削除
			UnityEngine.Object.Destroy(tmpGo);		//ゲームオブジェクトの削除
		}

		SetMapObjActive();
	}

	/**
		マップオブジェクト/チップを削除
	*/
	private void DestroyChipAll() {
		// Tears down every chip and then every map object, each in two passes (collect names, then
		// destroy). It then empties all five lookup tables, so the animation managers of the
		// destroyed objects are no longer reachable.
		lisDtryName.Clear();
		//チップの削除
		foreach(var go in dicGoChip.Values) {
			lisDtryName.Add(go.name);
		}

		//Key値をListにいれて削除
		foreach(string key in lisDtryName) {
			GameObject tmpGo = dicGoChip[key];		//削除オブジェクトの確保
			dicGoChip.Remove(key);					//Dictionaryからの削除
			UnityEngine.Object.Destroy(tmpGo);		//ゲームオブジェクトの削除
		}

		lisDtryName.Clear();
		//マップオブジェクトの削除
		foreach(var go in dicGoMapObj.Values) {
			lisDtryName.Add(go.name);
		}

		//Key値をListにいれて削除
		foreach(string key in lisDtryName) {
			GameObject tmpGo = dicGoMapObj[key];		//削除オブジェクトの確保
			dicGoMapObj.Remove(key);					//Dictionaryからの削除
			UnityEngine.Object.Destroy(tmpGo);		//ゲームオブジェクトの削除
		}

		dicGoChip.Clear();
		dicGoMapObj.Clear();
		dicMapObjectSsMng.Clear();
		dicMapObjectEffectSsMng.Clear();
		dicMapObjectEffectBehindSsMng.Clear();
	}

	/// <summary>
	/// Returns the first enemy whose current cell is (x, y), but only while its map object exists
	/// and is not invalid. If that first match is hidden or gone, null is returned even when
	/// another enemy stands there too. A warped-out enemy has px and py of -1 and an invalid
	/// object, so it is never returned.
	/// </summary>
	public MapEnemy GetMapEnemy(int x, int y) {
		foreach(var enemy in dicMapEnemy.Values) {
			if (x == enemy.px && y == enemy.py) {
				if (mapData.GetMapObj(enemy.ix, enemy.iy).isExist && !mapData.GetMapObj(enemy.ix, enemy.iy).isInvalid)
					return enemy;
				else
					return null;
			}
		}
		return null;
	}

	/// <summary>
	/// Same lookup as GetMapEnemy, but it ignores isInvalid, so an enemy whose object still exists
	/// is returned even while invalid.
	/// </summary>
	public MapEnemy GetMapEnemy2(int x, int y) {
		foreach(var enemy in dicMapEnemy.Values) {
			if (x == enemy.px && y == enemy.py) {
				if (mapData.GetMapObj(enemy.ix, enemy.iy).isExist)
					return enemy;
				else
					return null;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches enemies by the cell they will occupy: those that already have a tentative
	/// destination this turn (setInterim) by interim_x and interim_y, the rest by their current
	/// cell. The existence and validity rule of GetMapEnemy applies to the first match.
	/// </summary>
	public MapEnemy GetMapInterimEnemy(int x, int y) {
		foreach(var enemy in dicMapEnemy.Values) {
			if (enemy.setInterim) {
				if (x == enemy.interim_x && y == enemy.interim_y) {
					if (mapData.GetMapObj(enemy.ix, enemy.iy).isExist && !mapData.GetMapObj(enemy.ix, enemy.iy).isInvalid)
						return enemy;
					else
						return null;
				}
			}else{
				if (x == enemy.px && y == enemy.py) {
					if (mapData.GetMapObj(enemy.ix, enemy.iy).isExist && !mapData.GetMapObj(enemy.ix, enemy.iy).isInvalid)
						return enemy;
					else
						return null;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Orders pairs by ascending distance for List.Sort; CompareDistanceRev gives descending order.
	/// </summary>
	private int CompareDistance(KeyValuePair<string, int> x, KeyValuePair<string, int> y) { 
		return x.Value.CompareTo(y.Value); 
	} 
	
	private int CompareDistanceRev(KeyValuePair<string, int> x, KeyValuePair<string, int> y) { 
		return y.Value.CompareTo(x.Value); 
	} 

	private void EnemyCourseSet () {
		// This is the per-step pixel speed, capped at one 72-unit chip. For example,
		// ChocoboMovSpdMag 10 gives 80, which becomes 72.
		float enemyMovSpd = 8f * ChocoboMovSpdMag;

		//チップサイズを超えて動かないように調整
		if (System.Math.Floor(enemyMovSpd) > 72)
			enemyMovSpd = 72f;

		// These counters only feed the log lines at the end of this method.
		this.route_search_count = 0;
		this.route_search_roop_count = 0;

		//チップのまたがる位置を計算
		int next_block_x = nowChipX / 7;
		int next_block_y = nowChipY / 7;

		//現在位置に対する移動タイプの判定
		foreach(var enemy in dicMapEnemy.Values) {
			//現在位置より敵までの距離を計算（禁止エリアの計算はしない）
			int dist = this.distamceSearchMonster(enemy, nowChipX, nowChipY, enemy.range);
			enemy.distance = dist;

			//プレーヤーを中心とした一定範囲の移動タイプを設定
			if (dist > enemy.range) {
				enemy.movTypeBuf = enemy.movType;
			}else{
				enemy.movTypeBuf = enemy.movTypeInRange;
			}

			//タイプがwarp型だったら警戒エリアにいるか確認しそうでなければinitpos型にする
			if (enemy.Kind == 3) { // monster-house enemy (enemy_h)
				if (mapData.alarm_block_x != next_block_x || mapData.alarm_block_y != next_block_y) {
					enemy.movTypeBuf = eEnemyMoveType.initpos;
				}
			}

			// Clearing setInterim makes GetMapInterimEnemy match every enemy by its current cell
			// until that enemy gets its tentative cell below.
			enemy.setInterim = false;
		}

		//距離、近い順のリスト作成
		List<KeyValuePair<string, int>> lstDistance= new List<KeyValuePair<string, int>>();
		// Distances are copied into key/value pairs so enemies can be visited in distance order
		// without reordering the dictionary.
		foreach (KeyValuePair<string, MapEnemy> data in dicMapEnemy) {
			KeyValuePair<string, int> p = new KeyValuePair<string, int>(data.Key,data.Value.distance);
			lstDistance.Add(p);
		}
		//sort(distance)
		lstDistance.Sort(CompareDistance);

		//近い敵から仮移動先を決定
		foreach(var data in lstDistance) {
			// Nearest enemies choose first. Each one's setInterim is set as soon as it is done, so
			// from then on GetMapInterimEnemy reports it at its tentative cell.
			MapEnemy enemy = dicMapEnemy[data.Key];
			MapObject item = mapData.GetMapObj(enemy.ix, enemy.iy);

			if (item == null)
				continue;
			// An enemy whose map object is marked invalid stays put this turn unless it is itself
			// a warp type.
			if (item.isInvalid && enemy.movTypeBuf != eEnemyMoveType.warp)
				enemy.movTypeBuf = eEnemyMoveType.stop;

			//タイプごとに動く位置を取得
			int[] mov_pos = null;

			switch (enemy.movTypeBuf) {
			case eEnemyMoveType.stop:
				break;
			case eEnemyMoveType.following:
				//範囲外だったら停止、範囲内だったらルート探査
				if (enemy.distance <= enemy.range) {
					// Following enemies route toward the player's next cell c_next_pos. When the
					// first step would reach the player, routeSearchMonster records a battle and
					// returns null, so the enemy holds position.
					mov_pos = this.routeSearchMonster(enemy, c_next_pos_x, c_next_pos_y);
				}
				break;
			case eEnemyMoveType.patrol:
				//指定範囲内をうろうろ
				mov_pos = this.EnemyMovePointSet(enemy);
				break;
			case eEnemyMoveType.random:
				//移動位置をランダムに設定
				mov_pos = this.EnemyMovePointSet(enemy);
				break;
			case eEnemyMoveType.warp:
				//移動位置をランダムに設定
				mov_pos = this.EnemyMovePointSet(enemy);
				break;
			case eEnemyMoveType.getaway:
				//遠い所にいたら移動
				if (enemy.distance > 10) {
					mov_pos = this.EnemyMovePointSet(enemy);
				}else{
					mov_pos = this.EnemyGetAway(enemy);
				}
				break;
			case eEnemyMoveType.initpos:
				//初期位置へ移動
				mov_pos = this.EnemyMovePointSet(enemy);
				break;
			default:
				break;
			}

			// If there is no step, or the step is onto a treasure, transfer, stairway or alarm
			// cell, the enemy stays on its current cell. movSeq is reset to 0 so a new goal is
			// drawn next turn.
			if (mov_pos != null && EnemyRideOn(mov_pos[0], mov_pos[1])) {
				enemy.interim_x = mov_pos[0];
				enemy.interim_y = mov_pos[1];
			}else{
				enemy.interim_x = enemy.px;
				enemy.interim_y = enemy.py;
				enemy.movSeq = 0;
			}

			enemy.setInterim = true;
		}

		//距離、遠い順
		lstDistance.Sort(CompareDistanceRev);
		foreach(var data in lstDistance) {
			MapEnemy enemy = dicMapEnemy[data.Key];

			if(enemy.movTypeBuf == eEnemyMoveType.stop) {
				enemy.move_x = enemy.px;
				enemy.move_y = enemy.py;
				enemy.spd = new Vector3(0, 0, 0);
				continue;
			}

			//決定した移動位置の確認
			foreach(var tmpEnemy in dicMapEnemy.Values) {
				//自分判定
				if (enemy.ix == tmpEnemy.ix && enemy.iy == tmpEnemy.iy)
					continue;

				//移動位置が重なった場合は別ルートを探し、なければ停止する
				if (enemy.interim_x == tmpEnemy.interim_x && enemy.interim_y == tmpEnemy.interim_y) {
					// On a clash the enemy reroutes toward the player's next cell, whatever its
					// type, with isActual set so that cells are tested against tentative
					// positions; with no route it stays. The new cell is not rechecked against
					// enemies already passed in this inner loop.
					int[] mov_pos = this.routeSearchMonster(enemy, c_next_pos_x, c_next_pos_y, true);
					if (mov_pos != null) {
						enemy.interim_x = mov_pos[0];
						enemy.interim_y = mov_pos[1];
					}else{
						enemy.interim_x = enemy.px;
						enemy.interim_y = enemy.py;
					}
				}
			}

			//移動位置のセット
			enemy.move_x = enemy.interim_x;
			enemy.move_y = enemy.interim_y;

			int rmx = enemy.move_x - enemy.px;		//移動位置　-　現在位置　＝＝　x方向の移動値
			// Grid y grows downward while local y grows upward, hence the sign flip. For example,
			// stepping from (5,5) to (5,6) gives rmx 0, rmy -1 and spd (0, -enemyMovSpd, 0).
			int rmy = -(enemy.move_y - enemy.py);	//移動位置　-　現在位置　＝＝　y方向の移動値
			enemy.spd = new Vector3(rmx*enemyMovSpd, rmy*enemyMovSpd, 0);
		}

		foreach(var enemy in dicMapEnemy.Values) {
			//出現演出
			if (enemy.WarpStat == eEnemyWarpState.DisappearAnimEnd) {
				StartCoroutine(EnemyWarpAppearCntrl(enemy));
			}
		}

		Utility.Log("Enemy Route Search Count = " + this.route_search_count);
		Utility.Log("Enemy Route Search Roop Count = " + this.route_search_roop_count);
	}

	//タイプごとの移動位置のセット
	private int[] EnemyMovePointSet(MapEnemy menemy) {
		// movSeq drives a small state machine: 0 picks a new goal, 1 keeps walking toward ax, ay
		// until it is reached, and 2 holds position during a warp.
		switch (menemy.movSeq) {
		case 0:
			//移動位置の決定
			int[] pmov = null;
			bool pcheck = false;
			int p_roop_count = 0;
			// Up to 10 candidate goals are drawn. If none passes CheckMovePoint, the goal becomes
			// the current cell, which makes the route search below return null.
			while (!pcheck) {
				pmov = EnemyMovePointSetAtType(menemy);

				if (pmov != null)
					pcheck = CheckMovePoint(pmov[0], pmov[1]);

				if (!pcheck) {
					p_roop_count++;
					if (p_roop_count == 10) {
						pmov = null;
						break;
					}
				}
			}

			if (pmov != null) {
				menemy.ax = pmov[0];
				menemy.ay = pmov[1];
				
				menemy.movSeq = 1;
			}else{
				menemy.ax = menemy.px;
				menemy.ay = menemy.py;
			}
			break;
		case 1:
			//ゴールに到着したら最初から
			if (EnemyAtEndPoint(menemy)) {
				// On arrival movSeq returns to 0, but this call still routes toward the reached
				// goal, which equals the current cell, so no step is taken; the next call picks a
				// new goal.
				menemy.movSeq = 0;
			}
			break;
		case 2:
			//その場で停止
			return new int[] {menemy.px,menemy.py};
		}

		// Returns only the next cell on the path, or null when no single orthogonal step exists.
		return this.routeSearchMonster(menemy, menemy.ax, menemy.ay);
	}

	//移動位置へ着いた
	bool EnemyAtEndPoint(MapEnemy menemy) {
		if (menemy.px == menemy.ax && menemy.py == menemy.ay) {
			return true;
		}

		return false;
	}

	//移動位置のセット2
	private int[] EnemyMovePointSetAtType(MapEnemy menemy) {
		// Draws one candidate cell by movement type. It always returns a two-element array, and
		// any type not listed yields (0, 0).
		int tmp_x = 0;
		int tmp_y = 0;

		int roopSize = -1;

		switch (menemy.movTypeBuf) {
		case eEnemyMoveType.patrol:
		case eEnemyMoveType.warp:
			//周辺のランダムな位置へ動く
			roopSize = UnityEngine.Random.Range(5, 10);
			int x1 = menemy.px - roopSize;
			int x2 = menemy.px + roopSize;
			int y1 = menemy.py - roopSize;
			int y2 = menemy.py + roopSize;

			if (x1 < 0) 
				x1 = 0;
			if (x2 > mapData.width)
				x2 = mapData.width;
			if (y1 < 0) 
				y1 = 0;
			if (y2 > mapData.height)
				y2 = mapData.height;

			tmp_x = UnityEngine.Random.Range(x1, x2);
			tmp_y = UnityEngine.Random.Range(y1, y2);
			break;
		case eEnemyMoveType.random:
			//移動範囲内を動く
			int tmp_range = UnityEngine.Random.Range(0, menemy.range);
			tmp_x = UnityEngine.Random.Range(menemy.px-tmp_range, menemy.px+tmp_range);
			tmp_y = UnityEngine.Random.Range(menemy.py-(menemy.range-tmp_range), menemy.py+(menemy.range-tmp_range));
			break;
		case eEnemyMoveType.getaway:
			if (menemy.distance > 10) {
				//周辺のランダムな位置へ動く
				roopSize = UnityEngine.Random.Range(5, 10);
				x1 = menemy.px - roopSize;
				x2 = menemy.px + roopSize;
				y1 = menemy.py - roopSize;
				y2 = menemy.py + roopSize;
				
				if (x1 < 0)
 					x1 = 0;
				if (x2 > mapData.width)
					x2 = mapData.width;
				if (y1 < 0) 
					y1 = 0;
				if (y2 > mapData.height)
					y2 = mapData.height;

				tmp_x = UnityEngine.Random.Range(x1, x2);
				tmp_y = UnityEngine.Random.Range(y1, y2);
			}else{
				//近くにいたときは横移動
				menemy.movSeq = 0;

				//逃げる位置を作成(横移動で一番いい位置)
				int[,] getaway_table = new int[,]{{-1,0},{1,0},{0,-1},{0,1}};
				// Each of the four neighbours is scored by its Manhattan distance to nextBlock,
				// and every neighbour tied for the top score is kept. For example, with the enemy
				// at (4,4) and nextBlock at (4,5), the neighbours (3,4), (5,4) and (4,3) score 2
				// and (4,5) scores 0. One of the first three is then picked at random.
				List<int> lstMax = new List<int>();
				int maxDist = -1;
				for (int i = 0;i < 4;i++) {
					//プレーヤーとの距離が大きければ大きいほどいい
					roopSize = System.Math.Abs(menemy.px + getaway_table[i,0] - nextBlock[0]) + System.Math.Abs(menemy.py + getaway_table[i,1] - nextBlock[1]);

					if (roopSize > maxDist) {
						//一度リストをクリアして、新しいリストを作成する
						maxDist = roopSize;
						lstMax.Clear();
						lstMax.Add(i);
					}else if (roopSize == maxDist) {
						lstMax.Add(i);
					}
				}

				//リストから一つ位置を決める
				if (lstMax.Count == 0) {
					tmp_x = menemy.px;
					tmp_y = menemy.py;
				}else{
					int tmpr = UnityEngine.Random.Range(0, lstMax.Count);
					int tmpi = lstMax[tmpr];
					
					tmp_x = menemy.px + getaway_table[tmpi,0];
					tmp_y = menemy.py + getaway_table[tmpi,1];
				}
			}

			break;
		case eEnemyMoveType.initpos:
			//初期位置へ
			tmp_x = menemy.ix;
			tmp_y = menemy.iy;
			break;
		default :
			break;
		}

		return new int[] {tmp_x,tmp_y};
	}

	//移動位置が妥当か
	private bool CheckMovePoint(int x, int y) {
		// Refuses any cell in the 7-by-7 block that holds the goal.
		int next_px = x / 7;
		int next_py = y / 7;

		//ゴールの所には行かない
		if (next_px == mapData.goal_block_x && next_py == mapData.goal_block_y) {
			return false;
		}

		//移動位置のチップが通行可能か確認
		int cid = mapData.GetChipID(x, y);
		if (!ctd.dicMapChip[cid.ToString()].attr.passable) {
			return false;
		}

		// Refuses a cell holding an enemy whose base type is stop, found by an "x_y" key.
		string tmpkey = x + "_" + y;
		if (dicMapEnemy.ContainsKey(tmpkey) && dicMapEnemy[tmpkey].movType == eEnemyMoveType.stop) {
			return false;
		}

		if (!this.EnemyRideOn(x, y)) {
			return false;
		}

		return true;
	}

	//逃げるときの移動位置確保
	private int[] EnemyGetAway(MapEnemy menemy) {
		//移動位置の決定
		int[] mov = null;
		bool check = false;
		int roop_count = 0;
		while (!check) {
			mov = EnemyMovePointSetAtType(menemy);
			
			if (mov != null) {
				check = CheckMovePointGetAway(mov[0], mov[1]);
			}
			
			if (!check) {
				roop_count++;
				if (roop_count == 20) {
					mov = null;
					break;
				}
			}
		}

		return mov;
	}

	//逃げるときの移動が妥当か
	private bool CheckMovePointGetAway(int x, int y) {
		//プレイヤーがいる位置と今いるブロックには移動しない
		if (x == nextBlock[0] && y == nextBlock[1]) {
			return false;
		}

		// Unlike CheckMovePoint, the goal block is allowed here, but both the player's next cell
		// and the player's current cell are refused.
		if (x == this.nowChipX && y == this.nowChipY) {
			return false;
		}
		
		//移動位置のチップが通行可能か確認
		int cid = mapData.GetChipID(x, y);
		if (!ctd.dicMapChip[cid.ToString()].attr.passable) {
			return false;
		}
		
		string tmpkey = x + "_" + y;
		if (dicMapEnemy.ContainsKey(tmpkey) && dicMapEnemy[tmpkey].movType == eEnemyMoveType.stop) {
			return false;
		}
		
		if (!this.EnemyRideOn(x, y)) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Only these four object types block enemies; every other type, including unlisted ones, can
	/// be entered.
	/// </summary>
	private bool EnemyRideOn(int x, int y) {
		switch (mapData.GetObjType(x, y, false)) {
		case MapObjectType.treasure:
		case MapObjectType.transfer:
		case MapObjectType.stairway:
		case MapObjectType.alarm:
			return false;
		case MapObjectType.non:
		case MapObjectType.trap:
		case MapObjectType.start:
		case MapObjectType.item:
			return true;
		default:
			return true;
		}
	}

	//モンスターの表示位置を計算
	private void EnemyPosMove() {
		// Slides each enemy in WarpStat Non by one step of spd; enemies in any warp state are left
		// alone. Depth comes from the current cell, so it stays fixed while sliding.
		foreach(var enemy in dicMapEnemy.Values) {
			if (enemy.WarpStat == eEnemyWarpState.Non) {
				string key = enemy.ix + "_" + enemy.iy;
				if (dicGoMapObj.ContainsKey(key)) {
					dicGoMapObj[key].transform.localPosition = new Vector3(dicGoMapObj[key].transform.localPosition.x + enemy.spd.x,
					                                                       dicGoMapObj[key].transform.localPosition.y + enemy.spd.y,
					                                                       GetEnemyPos(enemy.px, enemy.py).z);
				}
			}
		}
	}

	private void EnemyPosSetEnd() {
		// Enemies in dicBattleEnemy are enqueued for battle. The dictionary is not cleared here,
		// so an entry stays until a later route search for that enemy removes it.
		foreach(var enemy in dicBattleEnemy.Values) {
			queueBattle.Enqueue(enemy);
		}

		if (queueBattle.Count > 0)
			flgEnemyBattleStart = true;

		foreach(var enemy in dicMapEnemy.Values) {
			// Commits the planned cell and snaps the object to it, dropping any drift left by the
			// per-step sliding.
			enemy.px = enemy.move_x;
			enemy.py = enemy.move_y;

			string key = enemy.ix + "_" + enemy.iy;

			if (dicGoMapObj.ContainsKey(key)) {
				dicGoMapObj[key].transform.localPosition = GetEnemyPos(enemy.px, enemy.py);

				//ワープタイプの敵は消える演出
				if (EnemyAtEndPoint(enemy) && enemy.movTypeBuf == eEnemyMoveType.warp && !isBattle && enemy.movSeq != 2) {
					StartCoroutine(EnemyWarpDisappearCntrl(enemy));
				}
			}
		}
	}

	private IEnumerator EnemyWarpDisappearCntrl(MapEnemy menemy) {
		string key = menemy.ix + "_" + menemy.iy;
		
		// If the body is already hidden, the warp-out is skipped.
		if (!dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjBody.activeSelf)
			yield break;

		menemy.WarpStat = eEnemyWarpState.Disappear;
		menemy.movSeq = 2;

		dicMapObjectSsMng[key].ChangeAnim(6, 1);

		if (IsViewArea(menemy.px, menemy.py)) {
			SoundDrv.PlaySe ("se2719");
		}

		yield return 0;

		// The wait ends early once the enemy leaves the view area, so an off-screen warp does not
		// wait for the animation.
		while (dicMapObjectSsMng[key].IsPlay() && IsViewArea(menemy.px, menemy.py)) { 
			yield return 0;
		}

		dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjBody.SetActive(false);	//キャラを非表示にして２回見えないように

		//マップから消す
		menemy.px = -1;
		menemy.py = -1;

		menemy.WarpStat = eEnemyWarpState.DisappearAnimEnd;

		mapData.GetMapObj(menemy.ix, menemy.iy).isInvalid = true;

		this.miniMap.SetChocoboPix(nowChipX, nowChipY);
	}

	private IEnumerator EnemyWarpAppearCntrl(MapEnemy menemy) {
		//ブロック送り
		this.EnemyPosChange(menemy, 1);					//1ブロック'移動'

		// move_x and move_y are copied from px and py after EnemyPosChange because EnemyPosSetEnd
		// overwrites px and py from them.
		menemy.move_x = menemy.px;
		menemy.move_y = menemy.py;
		menemy.ax = -1;
		menemy.ay = -1;

		menemy.WarpStat = eEnemyWarpState.Appear;
		
		string key = menemy.ix + "_" + menemy.iy;

		dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjBody.SetActive(true);
		// The object is parked at cell (-100, -100) for one frame with its body and effect
		// enabled, and only then made valid and moved to its real cell.
		dicGoMapObj[key].transform.localPosition = GetEnemyPos(-100, -100);
		
		dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjBody.transform.GetChild(0).gameObject.SetActive(true);

		if(dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjEffect.transform.childCount > 0) {
			dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjEffect.transform.GetChild(0).gameObject.SetActive(true);
		}

		yield return 0;

		mapData.GetMapObj(menemy.ix, menemy.iy).isInvalid = false;
		
		dicGoMapObj[key].transform.localPosition = GetEnemyPos(menemy.px, menemy.py);
		
		dicMapObjectSsMng[key].ChangeAnim(7, 1);

		if (IsViewArea(menemy.px, menemy.py)) {
			SoundDrv.PlaySe ("se2720");
		}

		yield return 0;

		this.miniMap.SetChocoboPix(nowChipX, nowChipY);

		// The same early exit applies: leaving the view ends the wait.
		while (dicMapObjectSsMng[key].IsPlay() && IsViewArea(menemy.px, menemy.py)) { 
			yield return 0;
		}

		dicMapObjectSsMng[key].ChangeAnim(0, 0);

		yield return 0;

		// The enemy returns to WarpStat Non, which lets EnemyPosMove slide it again, only after
		// the idle animation is set; movSeq 0 makes it draw a new goal.
		menemy.WarpStat = eEnemyWarpState.Non;
		menemy.movSeq = 0;

		this.dropItemRePosition();
	}

	//敵位置、状態等の崩れがあったらリセットする
	private void EnemyWarpReset() {
		// Jumps any enemy stuck mid-warp to the state its coroutine would have ended in. Enemies
		// in Non or DisappearAnimEnd are unchanged.
		foreach(var enemy in dicMapEnemy.Values) {
			string key = enemy.ix + "_" + enemy.iy;
			switch (enemy.WarpStat) {
			case eEnemyWarpState.Disappear:
				dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjBody.SetActive(false);	//キャラを非表示にして２回見えないように
				
				//マップから消す
				enemy.px = -1;
				enemy.py = -1;
				
				enemy.WarpStat = eEnemyWarpState.DisappearAnimEnd;
				
				mapData.GetMapObj(enemy.ix, enemy.iy).isInvalid = true;
				break;
			case eEnemyWarpState.Appear:
				dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjBody.SetActive(true);
				dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjBody.transform.GetChild(0).gameObject.SetActive(true);
				if(dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjEffect.transform.childCount > 0) {
					dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjEffect.transform.GetChild(0).gameObject.SetActive(true);
				}

				mapData.GetMapObj(enemy.ix, enemy.iy).isInvalid = false;
				
				dicGoMapObj[key].transform.localPosition = GetEnemyPos(enemy.px, enemy.py);
				
				dicMapObjectSsMng[key].ChangeAnim(0, 0);

				enemy.WarpStat = eEnemyWarpState.Non;
				enemy.movSeq = 0;

				this.dropItemRePosition();
				break;
			}
		}
	}

	/**
		距離計算　（移動できないタイルも渡る計算）
		point(x1,y1)とpoint(x2,y2)のマス目距離を計算する。
	*/
	private int distamceSearchMonster(MapEnemy menemy, int cx, int cy, int range) {
		// Counts walking steps from the enemy to (cx, cy) by breadth-first search in four
		// directions. The target cell is accepted even when ObjPassable would refuse it.
		int fx = menemy.px;
		int fy = menemy.py;
		int dist = System.Math.Abs(fx - cx) + System.Math.Abs(fy - cy);
		
		if (fx == cx && fy == cy) { 
			//スタート＝ゴールだったらいらない
			return -1; 
		} 

		//一つ目で指定距離以上離れていたらやめる
		if (dist > range)
			return dist;

		//全エリア調査
		int [,] tmp = new int [mapData.width, mapData.height];	//探査フラグ
		// tmp holds each reached cell's step count. Neighbours of the start get 1, and the start
		// itself stays 0 because it is skipped as a neighbour.
		for (int ty = 0; ty < mapData.height; ty++) {
			for (int tx = 0; tx < mapData.width; tx++) {
				tmp[tx,ty] = 0;
			}
		}
		
		int[,] roopList = new int[,]{{-1,0},{1,0},{0,-1},{0,1}};			//探査順

		this.route_search_count++;

		int[] lis = new int[]{fx,fy,0};		//探査用リスト

		Queue que = new Queue();				//待ち行列をQueueで作成
		que.Clear();							//待ち行列をリセットする
		que.Enqueue(lis);						//目的地のポイントを挿入する
		bool clear = false;

		while(que.Count > 0) {					//待ち行列が空になるまで行う
			this.route_search_roop_count++;

			int[] v = (int[])que.Dequeue();		//先頭の次確認の情報から値を取り出す

			//指定位置へ着いた
			if (v[0] == cx && v[1] == cy) {
				clear = true;
				break;
			}

			for (int n= 0; n < 4; n++) {		
				int x = v[0] + roopList[n,0];		
				int y = v[1] + roopList[n,1];
				
				if (x == fx && y == fy) { 
					continue; 
				}

				//取り出した情報がチップの外部になっていたらcontinue
				int cid = mapData.GetChipID(x, y);
				if (!ctd.dicMapChip[cid.ToString()].attr.passable) {
					continue;
				}

				//取り出した情報がスタート,ゴールがオブジェクト不可ならばcontinue
				if (x == cx && y == cy) { 
				}else if (!this.ObjPassable(x, y, false, true)) { 
					continue; 
				}

				//取り出した情報がテストフラグ0だったら
				if (tmp[x,y] == 0) {
					int[] add =new int[]{x,y};
					que.Enqueue(add);				//待ち行列に取り出した情報の座標を挿入する
					
					tmp[x,y] = tmp[v[0],v[1]] + 1;//テストフラグを1増やす
				}
			}
		}

		Stack<int[]> stkCourse = new Stack<int[]>();//コースを入れるスタック

		// Walking back from the goal through counts ct-1 down to 1 pushes one cell per step, so
		// the stack size equals the step count. For example, a goal 3 steps away has count 3; the
		// cells counted 2 and 1 are pushed after it, giving 3.
		stkCourse.Push(new int[] {cx, cy});				//ゴールのポイントをスタックにPUSHする

		int ct = tmp[cx,cy];							//移動できる最後のセルまでの移動数を保存する
		int maxCtnum = ct;
		int[] tmpPoint = new int[] {cx, cy};

		for (int q= 0; q < maxCtnum; q++) {
			//スタートに到着したら
			if (ct == 1) {
				break;
			}

			for (int r= 0; r < 4; r++) {		
				int x = tmpPoint[0] + roopList[r,0];		
				int y = tmpPoint[1] + roopList[r,1];

				if (tmp[x,y] == ct-1) {//その座標が一つ前の位置だったら
					stkCourse.Push(new int[] {x,y});		//ゴールのポイントをスタックにPUSHする
					tmpPoint[0] = x;
					tmpPoint[1] = y;
					ct--;						//保存した移動数を１減らす	

					break;
				}
			}
		}

		return stkCourse.Count;
	}


	/**
		モンスターのルート探査
	*/
	private int[] routeSearchMonster(MapEnemy menemy, int cx, int cy, bool isActual = false) {
		// Returns the first cell of a shortest four-way path from the enemy to (cx, cy). It
		// returns null when the enemy is already there, when no path exists, or when the first
		// step would be the player's next cell. With isActual, intermediate cells are tested by
		// ObjPassableInterim instead of ObjPassable.
		int fx = menemy.px;
		int fy = menemy.py;

		if (fx == cx && fy == cy) { 
			//スタート＝ゴールだったらいらない
			return null; 
		} 

		//全エリア調査
		int [,] tmp = new int [mapData.width, mapData.height];	//探査フラグ
		for (int ty = 0; ty < mapData.height; ty++) {
			for (int tx = 0; tx < mapData.width; tx++) {
				tmp[tx,ty] = 0;
			}
		}
		
		int[,] roopList = new int[,]{{-1,0},{1,0},{0,-1},{0,1}};			//探査順

		int[] lis = new int[]{fx,fy,0};		//探査用リスト

		Queue que = new Queue();				//待ち行列をQueueで作成
		que.Clear();							//待ち行列をリセットする
		que.Enqueue(lis);						//目的地のポイントを挿入する

		this.route_search_count++;

		bool exist = false;

		while(que.Count > 0) {					//待ち行列が空になるまで行う
			this.route_search_roop_count++;

			int[] v = (int[])que.Dequeue();		//先頭の次確認の情報から値を取り出す

			//指定位置へ着いた
			if (v[0] == cx && v[1] == cy) {
				exist = true;
				break;
			}

			for (int n= 0; n < 4; n++) {		
				int x = v[0] + roopList[n,0];		
				int y = v[1] + roopList[n,1];
				
				if (x == fx && y == fy) { 
					continue; 
				}

				//取り出した情報がチップの外部になっていたらcontinue
				int cid = mapData.GetChipID(x, y);
				if (!ctd.dicMapChip[cid.ToString()].attr.passable) {
					continue;
				}

				//取り出した情報が通行不可だったらcontinue
				if (x == cx && y == cy) { 
				}else if (!isActual) { 
					if (!this.ObjPassable(x, y, false, true)) {
						continue;
					}
				}else{
					if (!this.ObjPassableInterim(x, y, true)) {
						continue;
					}
				}

				//取り出した情報が0（未探査）だったら
				if (tmp[x,y] == 0) {
					int[] add =new int[]{x,y};
					que.Enqueue(add);				//待ち行列に取り出した情報の座標を挿入する
					
					tmp[x,y] = tmp[v[0],v[1]] + 1;//仮の値を１増やす（スタート＝１）
				}
			}
		}

		if (!exist)
			return null;

		int ct = tmp[cx,cy];							//移動できる最後のセルまでの移動数を保存する
		int maxCtnum = ct;
		int[] tmpPoint = new int[] {cx, cy};

		for (int q= 0; q < maxCtnum; q++) {
			//スタートに到着したら
			if (ct == 1) {
				break;
			}

			for (int r= 0; r < 4; r++) {		
				int x = tmpPoint[0] + roopList[r,0];		
				int y = tmpPoint[1] + roopList[r,1];

				// Back-tracking keeps the first neighbour, in roopList order, whose count is one
				// less. Without isActual, a neighbour of the start must also pass
				// ObjPassableInterim. If none at that count does, tmpPoint stops moving and the
				// adjacency test below returns null.
				if (tmp[x,y] == ct-1) {//その座標が一つ前の位置だったら

					//スタートの隣だったらチェックする
					if (!isActual && ((System.Math.Abs(x - fx) == 1 && System.Math.Abs(y - fy) == 0) ||
					                 (System.Math.Abs(x - fx) == 0 && System.Math.Abs(y - fy) == 1))) {
						if (!this.ObjPassableInterim(x, y, true)) {
							continue;
						}
					}

					tmpPoint[0] = x;
					tmpPoint[1] = y;
					ct--;						//保存した移動数を１減らす	

					break;
				}
			}
		}

		// When the goal itself is next to the start, its count is 1, the loop exits at once and
		// the goal is returned as the step.
		if ((System.Math.Abs(tmpPoint[0] - fx) == 1 && System.Math.Abs(tmpPoint[1] - fy) == 0) ||
			(System.Math.Abs(tmpPoint[0] - fx) == 0 && System.Math.Abs(tmpPoint[1] - fy) == 1)) {
			//斜めはNGなのでここで確認
		}else{
			return null;
		}

		//モンスターはスタック
		string dickey = menemy.ix + "_" + menemy.iy;
		bool isActive = false;
		if (mapData.GetMapObj(menemy.ix, menemy.iy) != null) {
			isActive = mapData.GetMapObj(menemy.ix, menemy.iy).isExist;
		}

		// A step onto the player's next cell by an existing enemy means a battle: the enemy is
		// recorded once in dicBattleEnemy and gets no step. Any other outcome drops an earlier
		// record for that enemy.
		if (tmpPoint[0] == nextBlock[0] && tmpPoint[1] == nextBlock[1] && isActive) {
			//バトルと確定したらモンスターをスタックする
			if (!dicBattleEnemy.ContainsKey(dickey)) {
				dicBattleEnemy.Add(dickey, menemy);
				Utility.Log("dicBattleEnemy Add : " + dickey);
			}
			return null;
		}else{
			//スタックしていたら解消する
			if (dicBattleEnemy.ContainsKey(dickey)) {
				dicBattleEnemy.Remove(dickey);
				Utility.Log("dicBattleEnemy Remove : " + dickey);
			}
		}

		return tmpPoint;
	}

	/**
		チョコボの周りにモンスターがあったらポップアップで表示	
	*/
	private void MonsterCheck(int x, int y) {
		// Shows a popup over each enemy or boss in the four cells next to (x, y), at most one per
		// cell key, and only while isMonsterCheck is set.
		if(!isMonsterCheck)
			return;

		int[,] roopList = new int[,]{{-1,0},{1,0},{0,-1},{0,1}};			//探査順
		
		for (int n= 0; n < 4; n++) {		
			int px = x + roopList[n,0];		
			int py = y + roopList[n,1];			

			//敵かボスなら
			if (mapData.GetObjType(px, py, true) == MapObjectType.enemy ||
			    mapData.GetObjType(px, py, true) == MapObjectType.boss) {
				string monKey = "monPop_" + px + "_" + py;

				//作成の確認
				if (dicMonPopUp.ContainsKey(monKey))
					continue;

				//ポップアップの作成
				GameObject go = Instantiate(this.goMonPopUp) as GameObject;
				go.transform.parent = this.goGrid.transform;
				go.transform.localPosition = GetObjPos(px, py, -100);
				go.transform.localScale = new Vector3(1,1,1);
				go.name = monKey;
				ChocoboMonsterPopUp cmpu = go.GetComponent<ChocoboMonsterPopUp>();
				cmpu.Init(mapData.GetObjID(px, py), monKey);

				dicMonPopUp.Add(monKey, go);	
				
				cmpu.InCheckAnim();
			}
		}
	}

	/// <summary>
	/// Starts the exit animation on every popup and forgets them all, so MonsterCheck can create
	/// new ones; this method does not destroy the objects.
	/// </summary>
	private void MonsterPopUpDestroy() {
		if (dicMonPopUp.Count <= 0)
			return;

		//全消しを演出
		foreach(GameObject goPopUp in dicMonPopUp.Values) {
			ChocoboMonsterPopUp cmpu = goPopUp.GetComponent<ChocoboMonsterPopUp>();
			cmpu.OutCheckAnim();
		}

		dicMonPopUp.Clear ();
	}

	/**
		デバック用
	*/
	public void DebugMapInit(Callback callback){
		Utility.Log ("DebugMapInit");

		this.isDebug = true;
		
		choFade.InitFadeIn();
		
		//戻り値設定
		this.mCallback = callback;
		
		//チップとマップのバージョン検索のために初期化する
		this.assetThemeVer = 0;
		// Both versions are reset to 0 before the test-map request, and successMaptest or
		// failureMaptest receives the result.
		this.assetCommonVer = 0;

		apiAcs.StartAccess(DefineURL.CHOCOBO_MAP_TEST, null, this.successMaptest, this.failureMaptest, false, false);
	}
}
