/*
 * Lays out a vertically scrolling tower map for the endless mode. Each floor has a fixed height,
 * and the map places the player marker, friend panels and checkpoint markers at their floor's
 * height. It can also animate a one-floor advance. OnStart must run first: it groups friend
 * entries by floor, works out playerfloor, rebuilds the marker objects under goMapObjectParent and
 * starts one of three ScrollInit coroutines. That coroutine lays the tower out and scrolls udp so
 * the player sits at startPoint, storing the offset in scroll_start_pos_y. startMoveFloorMap later
 * scrolls back to that offset, slides the map down one floor and sends a message to the caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu_EndlessScrollFloorMap : MonoBehaviour {

	public UIPanel upScroll;
	public GameObject goRoop;
	public GameObject goTop;
	public GameObject goBottom;
	public GameObject goDummyA;
	public GameObject goDummyB;
	public GameObject goPlayer;
	public UISprite usPlayerCharacter;
	public UILabel ulPlayerName;
	public GameObject goOtherNum;
	public UILabel ulOtherNum;
	public GameObject goAmuletIcon;
	public GameObject goOriginalCheckPoint;
	public GameObject goOriginalFriendPanel;
	public GameObject goFloorMap;
	public UIDraggablePanel udp;
	
	public Transform topLeft;
	public Transform bottomRight;
	public Transform startPoint;
	/// <summary>
	/// Vertical distance between topLeft and bottomRight, recomputed by every ScrollInit and used
	/// for the clip height and the padding heights.
	/// </summary>
	private float absY;
	/// <summary>
	/// One-based floor number of the player, computed in OnStart as block*10 + floor + 1.
	/// </summary>
	private int playerfloor;
	/// <summary>
	/// Scroll offset applied by the ScrollInit coroutine; moveMap scrolls back to exactly this
	/// value before sliding the map.
	/// </summary>
	float scroll_start_pos_y = 0f;
	
	public GameObject achieveWindow;

	private Dictionary<int,GameObject> goFriendPanelDic;
	/// <summary>
	/// One entry per floor; the first friend seen on a floor is kept and otherNum counts the
	/// further friends on it.
	/// </summary>
	private Dictionary<int,FloorMapFriend> floorMapFriendDic;
	private Dictionary<int,GameObject> goCheckPointDic;
	public GameObject goMapObjectParent;
	
	/// <summary>
	/// Set by startMoveFloorMap and only cleared by OnStart, so checkpoint clicks stay ignored
	/// after a move has begun.
	/// </summary>
	private bool isFloorMove = false;
	
	// 今回のフロア到着演出のための定数                              
	private Vector3 startVec;
	/// <summary>
	/// How far goFloorMap has slid so far, from 0 up to floor_height in steps of 8.
	/// </summary>
	private float movOfsY;
	/// <summary>
	/// Per-frame scroll step used by moveMap, one tenth of the distance back to scroll_start_pos_y.
	/// </summary>
	private float scrollSpdY;
	/// <summary>
	/// Running scroll position that moveMap advances toward scroll_start_pos_y.
	/// </summary>
	private float scrollOfsY;
	private GameObject sendMessageObj;
	private string sendMessageFunction;
	
	private readonly float tower_base_pos_x = -148f;
	/// <summary>
	/// Every floor occupies 86 units; in ScrollInit_0 and ScrollInit_1 floor f sits at goBottom's y
	/// + 86*(f-1).
	/// </summary>
	private readonly float floor_height = 86f;
	private readonly float start_pos_y = -110f;
	
	private readonly float object_base_pos_x = -195f;
	private readonly float checkpoint_base_pos_x = -190f;
	
	public void OnStart()
	{
		isFloorMove = false;
		
		achieveWindow.SetActive(false);
		
		goRoop.SetActive(false);
		
		goTop.SetActive(false);
		goBottom.SetActive(false);
		
		goDummyA.SetActive(false);
		goDummyB.SetActive(false);
		
		udp.enabled = true;
		udp.verticalScrollBar.alpha = 1f;
		goFloorMap.transform.localPosition = Vector3.zero;
		
		goFriendPanelDic = new Dictionary<int, GameObject>();
		floorMapFriendDic = new Dictionary<int, FloorMapFriend>();
		goCheckPointDic = new Dictionary<int, GameObject>();
		
		floorMapFriendDic.Clear();
		if( Menu_Endless.floorMapFriendList.Count > 0 )
		{
			foreach( Menu_Endless.FloorMapFriend item in Menu_Endless.floorMapFriendList )
			{
				if( !floorMapFriendDic.ContainsKey(item.floor))              
				{
					FloorMapFriend data = new FloorMapFriend();
					data.floorMapFriend = item;
					data.otherNum = 0;
					floorMapFriendDic.Add(item.floor,data);
				}
				else
				{
					floorMapFriendDic[item.floor].otherNum++;
				}
			}
		}
		
		// Example: n_block 3 and n_floor 4 give playerfloor 35.
		playerfloor = Menu_Endless.statusData.n_block*10 + Menu_Endless.statusData.n_floor + 1;
		
		
		ulPlayerName.text = MenuCommon.UserCore.UserName;
		usPlayerCharacter.atlas = AssetLoader.GetCharaAtlas();
		usPlayerCharacter.spriteName = string.Format( "Menu_Job_{0:D3}_0", GameResData.player[MenuCommon.UserUnit_Endless.getParty(0).LeaderIndex].jobId );

		if( floorMapFriendDic.ContainsKey(playerfloor) )
		{
			goOtherNum.SetActive(true);
			// Shows otherNum+1, the total number of friends on the player's floor; two friends
			// there (otherNum 1) show 2.
			ulOtherNum.text = "他" + (floorMapFriendDic[playerfloor].otherNum+1).ToString() + "名";
		}
		else
		{
			goOtherNum.SetActive(false);
		}
		
		goAmuletIcon.SetActive(false);
		// The amulet icon appears if any use item has id 0 and opt other than -1.
		foreach( Menu_Endless.UseItem item in Menu_Endless.useitemList )
		{
			if( item.id == 0 && item.opt != -1 )
			{
				goAmuletIcon.SetActive(true);
				break;
			}
		}
		
		// 塔のフロアフレンドとチェックポイント
		// フロアフレンドの削除
		int childCnt = goMapObjectParent.transform.childCount;
		if( childCnt > 0 )
		{
			// Destroy only takes effect at the end of the frame, so DetachChildren below empties
			// the parent at once and the new clones are not mixed with the dying ones.
			for( int cnt=childCnt-1; cnt>=0; cnt-- )
			{
				Destroy( goMapObjectParent.transform.GetChild(cnt).gameObject );
			}
		}
		goMapObjectParent.transform.DetachChildren();
		
		// プレハブ生成
		goFriendPanelDic.Clear();
		if( floorMapFriendDic.Count > 0 )
		{
			GameObject instObj;
			// The template is active while cloning so each clone starts active when setData runs.
			// Each clone is then hidden until a ScrollInit coroutine positions it.
			goOriginalFriendPanel.SetActive(true);
			foreach( FloorMapFriend data in floorMapFriendDic.Values )
			{
				// Floors that are multiples of 10 get no friend panel; their friend count goes
				// onto the checkpoint marker instead.
				if( data.floorMapFriend.floor % 10 == 0 )continue;
				instObj = Instantiate(goOriginalFriendPanel) as GameObject;
				instObj.transform.parent = goMapObjectParent.transform;
				instObj.transform.localScale = new Vector3(0.8f,0.8f,1f);
				instObj.name = "FriendPanel" + data.floorMapFriend.floor;
				instObj.GetComponent<Menu_EndlessFloorMapFriendPanel>().setData(data);
				goFriendPanelDic.Add(data.floorMapFriend.floor,instObj);
				instObj.SetActive(false);
			}
		}
		goOriginalFriendPanel.SetActive(false);
		
		// チェックポイント
		goCheckPointDic.Clear();
		
		GameObject instObject;
		goOriginalCheckPoint.SetActive(true);
		// Checkpoints are built only within 100 floors of the player, never below floor 10.
		// Example: on side 0 with playerfloor 35, the range 10..100 gives checkpoints at floors
		// 10, 20, … 100.
		int min_floor = playerfloor - 100;
		int max_floor = playerfloor + 100;
		
		// 上記の変数を使って現在地プラスマイナスの地点からチェックポイントを生成する
		int loop_s;
		int loop_e;
		
		string coroutineName;
		if( min_floor < 10 )
		{
			min_floor = 10;
		}

		// Side 0 draws the whole closed tower (ScrollInit_0). Another side draws an open-topped
		// tower when playerfloor is at most 100 (ScrollInit_1), and a window of about 200 floors
		// centred on the player above that (ScrollInit_2).
		if(Menu_Endless.statusData.n_side == 0)
		{
			if( max_floor > 100 )
			{
				max_floor = 100;
			}
			coroutineName = "ScrollInit_0";
		}
		else if(Menu_Endless.statusData.n_side != 0 && playerfloor <= 100)
		{
			coroutineName = "ScrollInit_1";
		}
		else if(Menu_Endless.statusData.n_side != 0 && playerfloor > 100)
		{
			coroutineName = "ScrollInit_2";
		}
		else
		{
			coroutineName = "ScrollInit_0";
		}

		// Integer division rounds down to whole tens. Example: side 1 with playerfloor 135 gives
		// range 35..235, loop 3..23, and checkpoints 30..230.
		loop_s = min_floor/10;
		loop_e = max_floor/10;
		for( int cnt=loop_s; cnt<=loop_e; cnt++ )
		{
			int floor = cnt*10;
			// No checkpoint marker on the player's own floor, where goPlayer is drawn instead.
			if( floor == playerfloor )
			{
				continue;
			}
			int otherNumObj = 0;
			if(floorMapFriendDic.ContainsKey(floor))
			{
				otherNumObj = floorMapFriendDic[floor].otherNum + 1;
			}
			instObject = Instantiate(goOriginalCheckPoint) as GameObject;
			instObject.transform.parent = goMapObjectParent.transform;
			instObject.transform.localScale = new Vector3(1f,1f,1f);
			instObject.name = "CheckPoint" + floor;
			bool starAchieveFlg = false;
			if(Menu_Endless.floorMapAchievedDic.ContainsKey(floor))
			{
				starAchieveFlg = true;
			}
			// The star flag is set only for floors present in floorMapAchievedDic, the same test
			// ClickCheckPoint uses to open the achievement window.
			instObject.GetComponent<Menu_EndlessFloorMapCheckPoint>().setData(floor,starAchieveFlg,otherNumObj);
			goCheckPointDic.Add(floor,instObject);
			instObject.SetActive(false);
		}
		goOriginalCheckPoint.SetActive(false);
		
		StartCoroutine(coroutineName);
	}
	
	/// <summary>
	/// Lays out the full tower of side 0 with top and bottom caps and padding blocks above and
	/// below, then scrolls to the player.
	/// </summary>
	private IEnumerator ScrollInit_0()
	{
		int cnt = 0;
		// Yields exactly once, so the layout happens one frame after OnStart.
		while( cnt < 1 )
		{
			cnt++;
			yield return cnt;
		}

		goRoop.SetActive(true);
		goTop.SetActive(true);
		goBottom.SetActive(true);
		goDummyA.SetActive(true);
		goDummyB.SetActive(true);
		absY = System.Math.Abs(topLeft.localPosition.y - bottomRight.localPosition.y);
		Utility.Log("Menu_EndlessScrollFloorMap absY = " + absY);
		// 86*94 = 8084, so the tower body spans y -4042 to 4042.
		float roop_height = floor_height*(10f*9f + 4); // 94ヶ分の高さ;
		goRoop.transform.localScale = new Vector3(350f,roop_height,1f);
		goRoop.transform.localPosition = new Vector3(tower_base_pos_x,0f,0f);
		// Half a floor below the body; with roop_height 8084 this is -4085, which is where floor 1
		// is drawn.
		goBottom.transform.localPosition = new Vector3(tower_base_pos_x,-roop_height/2f-floor_height/2f,0f);
		goTop.transform.localPosition = new Vector3(tower_base_pos_x,(roop_height/2f)+256f,0f);
		goDummyA.transform.localPosition = new Vector3(goTop.transform.localPosition.x,goTop.transform.localPosition.y+256f,0f);
		// Padding above the top cap, absY/2 + 110 high, leaves room to scroll the highest floors
		// down to startPoint.
		goDummyA.transform.localScale = new Vector3(350,absY/2f-start_pos_y,1f);
		goDummyB.transform.localPosition = new Vector3(goBottom.transform.localPosition.x,goBottom.transform.localPosition.y-floor_height/2f,0f);
		goDummyB.transform.localScale = new Vector3(350,absY/2f+start_pos_y,1f);
		goPlayer.transform.localPosition = new Vector3(object_base_pos_x,goBottom.transform.localPosition.y + floor_height*(playerfloor-1),-15f);
		
		// 友達
		if( floorMapFriendDic.Count > 0 )
		{
			foreach( int floor in goFriendPanelDic.Keys )
			{
				goFriendPanelDic[floor].SetActive(true);
				goFriendPanelDic[floor].transform.localPosition = new Vector3(object_base_pos_x,goBottom.transform.localPosition.y + floor_height*(floor-1),-10f);
			}
			// The player's own floor shows goPlayer and the goOtherNum count instead of a friend
			// panel.
			if( goFriendPanelDic.ContainsKey(playerfloor))
			{
				goFriendPanelDic[playerfloor].SetActive(false);
			}
		}
		
		// チェックポイント
		if( goCheckPointDic.Count > 0 )
		{
			foreach( int floor in goCheckPointDic.Keys )
			{
				goCheckPointDic[floor].SetActive(true);
				goCheckPointDic[floor].transform.localPosition = new Vector3(checkpoint_base_pos_x,goBottom.transform.localPosition.y + floor_height*(floor-1),-5f);
			}
		}
		
		upScroll.transform.localPosition = Vector3.zero;
		upScroll.clipRange = new Vector4(0,0,648,absY+40f);
		udp.UpdateScrollbars(true);
		
		// Sums half the tower body and the heights of the bottom cap and lower padding, then
		// subtracts the player's height above the padding. The difference, shifted by startPoint's
		// y, is the scroll that brings the player's floor to startPoint.
		float zero_position = 0f;
		zero_position += (goRoop.transform.localScale.y/2f);
		zero_position += (goBottom.transform.localScale.y);
		zero_position += (goDummyB.transform.localScale.y);
		
		float player_pos = (floor_height * (playerfloor - 1)) + (goDummyB.transform.localScale.y) + floor_height/2f;
		
		scroll_start_pos_y = zero_position - player_pos + startPoint.localPosition.y;
		
		udp.MoveRelative(new Vector3(0f,scroll_start_pos_y,0f));
	}
	/// <summary>
	/// Same layout without the top cap and upper padding. The tower body is stretched to reach
	/// about 99 floors above the player.
	/// </summary>
	private IEnumerator ScrollInit_1()
	{
		int cnt = 0;
		while( cnt < 1 )
		{
			cnt++;
			yield return cnt;
		}

		goRoop.SetActive(true);
		goTop.SetActive(false);
		goBottom.SetActive(true);
		goDummyA.SetActive(false);
		goDummyB.SetActive(true);
		absY = System.Math.Abs(topLeft.localPosition.y - bottomRight.localPosition.y);
		Utility.Log("Menu_EndlessScrollFloorMap absY = " + absY);
		// Example: playerfloor 35 gives 86*133 = 11438.
		float roop_height = floor_height*((playerfloor)-1+(10*10)-1);
		goRoop.transform.localScale = new Vector3(350f,roop_height,1f);
		goRoop.transform.localPosition = new Vector3(tower_base_pos_x,0f,0f);
		goBottom.transform.localPosition = new Vector3(tower_base_pos_x,-roop_height/2f-floor_height/2f,0f);
		goDummyB.transform.localPosition = new Vector3(goBottom.transform.localPosition.x,goBottom.transform.localPosition.y-floor_height/2f,0f);
		goDummyB.transform.localScale = new Vector3(350,absY/2f+start_pos_y,1f);
		goPlayer.transform.localPosition = new Vector3(object_base_pos_x,goBottom.transform.localPosition.y + floor_height*(playerfloor-1),-15f);
		
		// 友達
		if( floorMapFriendDic.Count > 0 )
		{
			foreach( int floor in goFriendPanelDic.Keys )
			{
				float posY = goBottom.transform.localPosition.y + floor_height*(floor-1);
				// Markers outside the tower body stay hidden. With playerfloor 35, floor 134 sits
				// at 5676 and is shown, while floor 135 at 5762 exceeds 5719 and stays hidden.
				if( roop_height/2f < posY || -(roop_height/2f+floor_height) > posY )
				{
					// 表示エリアの外なら表示を行わない
				}
				else
				{
					goFriendPanelDic[floor].SetActive(true);
					goFriendPanelDic[floor].transform.localPosition = new Vector3(object_base_pos_x,posY,-10f);
				}
			}
			if( goFriendPanelDic.ContainsKey(playerfloor))
			{
				goFriendPanelDic[playerfloor].SetActive(false);
			}
		}
		
		// チェックポイント
		if( goCheckPointDic.Count > 0 )
		{
			foreach( int floor in goCheckPointDic.Keys )
			{
				float posY = goBottom.transform.localPosition.y + floor_height*(floor-1);
				if( roop_height/2f < posY || -(roop_height/2f+floor_height) > posY )
				{
					// 表示エリアの外なら表示を行わない
				}
				else
				{
					goCheckPointDic[floor].SetActive(true);
					goCheckPointDic[floor].transform.localPosition = new Vector3(checkpoint_base_pos_x,posY,-5f);
				}
			}
		}
		
		upScroll.transform.localPosition = Vector3.zero;
		upScroll.clipRange = new Vector4(0,0,648,absY+40f);
		udp.UpdateScrollbars(true);

		float zero_position = 0f;
		zero_position += (goRoop.transform.localScale.y/2f);
		zero_position += (goBottom.transform.localScale.y);
		zero_position += (goDummyB.transform.localScale.y);
		
		float player_pos = (floor_height * (playerfloor - 1)) + (goDummyB.transform.localScale.y) + floor_height/2f;
		
		scroll_start_pos_y = zero_position - player_pos + startPoint.localPosition.y;
		
		udp.MoveRelative(new Vector3(0f,scroll_start_pos_y,0f));
	}
	/// <summary>
	/// Centres a 200-floor body on the player with no caps or padding. Positions are relative to
	/// the player, so floor numbers above 100 never stretch the tower.
	/// </summary>
	private IEnumerator ScrollInit_2()
	{
		Utility.Log("ScrollInit_2");

		int cnt = 0;
		while( cnt < 1 )
		{
			cnt++;
			yield return cnt;
		}
		
		goRoop.SetActive(true);
		goTop.SetActive(false);
		goBottom.SetActive(false);
		goDummyA.SetActive(false);
		goDummyB.SetActive(false);
		absY = System.Math.Abs(topLeft.localPosition.y - bottomRight.localPosition.y);
		Utility.Log("Menu_EndlessScrollFloorMap absY = " + absY);
		float roop_height = floor_height*(10f*20f); // 200フロア分;
		goRoop.transform.localScale = new Vector3(350f,roop_height,1f);
		goRoop.transform.localPosition = new Vector3(tower_base_pos_x,0f,0f);
		// The player is drawn half a floor above the body's centre.
		goPlayer.transform.localPosition = new Vector3(object_base_pos_x,goRoop.transform.localPosition.y + floor_height/2f,-15f);
		
		// 友達
		if( floorMapFriendDic.Count > 0 )
		{
			foreach( int floor in goFriendPanelDic.Keys )
			{
				// 現在地から何ステップ離れているか
				int stepNum = floor - playerfloor;
				// 準備する階層のオブジェクトの相対座標を算出する
				float posY = goRoop.transform.localPosition.y + floor_height*stepNum + floor_height/2f;
				// Only steps -100 to 99 fit: step 99 lands at 8557 and is shown, while step 100
				// lands at 8643, past the limit of 8600.
				if( System.Math.Abs(posY) >= roop_height/2f)
				{
					continue;
				}
				else
				{
					goFriendPanelDic[floor].SetActive(true);
					goFriendPanelDic[floor].transform.localPosition = new Vector3(object_base_pos_x,posY,-10f);
				}
			}
			if( goFriendPanelDic.ContainsKey(playerfloor))
			{
				goFriendPanelDic[playerfloor].SetActive(false);
			}
		}
		
		// チェックポイント
		if( goCheckPointDic.Count > 0 )
		{
			foreach( int floor in goCheckPointDic.Keys )
			{
				// 現在地から何ステップ離れているか
				int stepNum = floor - playerfloor;
				// 準備する階層のオブジェクトの相対座標を算出する
				float posY = goRoop.transform.localPosition.y + floor_height*stepNum + floor_height/2f;
				if( System.Math.Abs(posY) >= roop_height/2f)
				{
					continue;
				}
				else
				{
					goCheckPointDic[floor].SetActive(true);
					goCheckPointDic[floor].transform.localPosition = new Vector3(checkpoint_base_pos_x,posY,-5f);
				}
			}
		}
		
		upScroll.transform.localPosition = Vector3.zero;
		upScroll.clipRange = new Vector4(0,0,648,absY+40f);
		udp.UpdateScrollbars(true);
		// No padding here, so the scroll is just the player's half-floor offset plus startPoint's
		// y.
		scroll_start_pos_y = goRoop.transform.localPosition.y + startPoint.localPosition.y + floor_height/2f;
		udp.MoveRelative(new Vector3(0f,scroll_start_pos_y,0f));
	}
	
	/// <summary>
	/// Begins the floor-advance animation and locks the map: dragging and the scrollbar are
	/// disabled and checkpoint clicks are ignored.
	/// </summary>
	public void startMoveFloorMap(GameObject go,string function)
	{
		isFloorMove = true;
		foreach( GameObject obj in goFriendPanelDic.Values)
		{
			// Every friend panel is made visible, including ones a ScrollInit left hidden.
			obj.SetActive(true);
		}
		goOtherNum.SetActive(false);
		achieveWindow.SetActive(false);
		sendMessageObj = go;
		sendMessageFunction = function;
		udp.enabled = false;
		udp.verticalScrollBar.alpha = 0f;
		// Example: target 500 and current 300 give a step of 20 per frame.
		scrollSpdY = (scroll_start_pos_y - upScroll.transform.localPosition.y)/10f;
		scrollOfsY = upScroll.transform.localPosition.y;
		
		startVec = goFloorMap.transform.localPosition;
		movOfsY = 0;
		
		StartCoroutine("moveMap");
	}
	
	/// <summary>
	/// Scrolls back to scroll_start_pos_y over about ten frames, then waits 10 frames. It then
	/// slides goFloorMap down one floor, waits 20 frames and calls sendMessageFunction on
	/// sendMessageObj.
	/// </summary>
	private IEnumerator moveMap()
	{
		Utility.Log("Scroll reset");

		if( scrollSpdY >= 0f)
		{
			while( scrollOfsY < scroll_start_pos_y )
			{
				scrollOfsY += scrollSpdY;
				if( scrollOfsY >= scroll_start_pos_y)
				{
					
				}
				else
				{
					udp.MoveRelative(new Vector3(0f,scrollSpdY,0f));
				}
				Utility.Log("Scroll scrollOfsY="+scrollOfsY);
				yield return 0;
			}
		}
		else
		{
			while( scrollOfsY > scroll_start_pos_y )
			{
				scrollOfsY += scrollSpdY;
				if( scrollOfsY <= scroll_start_pos_y)
				{
					
				}
				else
				{
					udp.MoveRelative(new Vector3(0f,scrollSpdY,0f));
				}
				Utility.Log("Scroll scrollOfsY="+scrollOfsY);
				yield return 0;
			}
		}
		scrollSpdY = scroll_start_pos_y - upScroll.transform.localPosition.y;
		if( scrollSpdY != 0f )
		{
			udp.MoveRelative(new Vector3(0f,scrollSpdY,0f));
		}
		int cnt = 0;
		while( cnt<10 )
		{
			cnt++;
			Utility.Log("Map Move Wait Cnt=" + cnt);
			yield return 0;
		}
		Utility.Log("Map Move start");
		
		// Steps of 8 take 11 frames (88) to pass 86; the next line snaps the map to exactly one
		// floor down.
		while( movOfsY < floor_height )
		{
			movOfsY += 8;
			Vector3 v3 = new Vector3(startVec.x, startVec.y - movOfsY, startVec.z);
			goFloorMap.transform.localPosition = v3;
			Utility.Log("Map Move movOfsY = " + movOfsY);
			yield return 0;
		}
		
		goFloorMap.transform.localPosition = new Vector3(startVec.x, startVec.y - floor_height, startVec.z);
		
		Utility.Log("Map Move End");
		cnt = 0;
		while( cnt<20 )
		{
			cnt++;
			Utility.Log("Map Move Wait Cnt=" + cnt);
			yield return 0;
		}
		sendMessageObj.SendMessage( sendMessageFunction );
	}
	
	/// <summary>
	/// The floor arrives boxed and is cast to int. Clicks during a floor move or on floors without
	/// an achievement entry do nothing.
	/// </summary>
	private void ClickCheckPoint(object floor)
	{
		if( isFloorMove )
		{
			return;
		}
		if( !Menu_Endless.floorMapAchievedDic.ContainsKey((int)floor))
		{
			return;
		}
		achieveWindow.SetActive(true);
		achieveWindow.GetComponent<Menu_EndlessFloorMapAchivement>().OnStart((int)floor);
		// The window reports its closing by sending closeMapAchivement to this object, which turns
		// dragging back on.
		achieveWindow.GetComponent<Menu_EndlessFloorMapAchivement>().messageObject = gameObject;
		achieveWindow.GetComponent<Menu_EndlessFloorMapAchivement>().messageName = "closeMapAchivement";
		udp.enabled = false;
		udp.verticalScrollBar.alpha = 0f;
	}
	
	private void closeMapAchivement()
	{
		udp.enabled = true;
		udp.verticalScrollBar.alpha = 1f;
	}
	
	/// <summary>
	/// Per-floor friend record: one representative entry plus otherNum, the count of further
	/// friends on the same floor.
	/// </summary>
	public class FloorMapFriend
	{
		public Menu_Endless.FloorMapFriend floorMapFriend;
		public int otherNum;
	}
}
