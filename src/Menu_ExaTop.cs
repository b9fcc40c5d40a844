/*
 * Runs the event's top page. OnStart sets the buttons and countdown text for a past event, an
 * active one (stat 1) or its festival phase, and loads the huge plate. A sliding info panel, moved
 * in Update according to infoStat, pages through ranking, lifetime score, today's score and
 * overall score via dataIndex. Each page is rebuilt by cloning a template into goScrollGrid and is
 * finished by the Reset coroutine. isClick blocks repeated taps until a slide finishes, Reset runs
 * or OnStart is called again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu_ExaTop : MonoBehaviour {
	public GameObject goHugePlateWindow;
	
	//情報画面
	public GameObject entryButton;
	public GameObject rankingButton;
	public GameObject rewardButton;
	
	public GameObject buyEpButton;
	
	public GameObject infoAnchor;
	public GameObject webInfoButton;
	
	public GameObject goScrollContents;
	public GameObject goScrollContentsRanking;
	public GameObject goScrollRoot;
	public GameObject goScrollGrid;
	
	public UILabel timeLimit;
	public UILabel Description;
	public UILabel updateTime;
	public UILabel infoTitle;
	public UISprite sp_infoBtn;
	
	/// <summary>
	/// 0 means the panel is parked at x 2000, 1 slides it in, 11 means it is shown and 3 slides it
	/// out.
	/// </summary>
	int infoStat = 0;
	int wait;
	/// <summary>
	/// Current x of infoAnchor during a slide, moved 100 per frame between 1000 and 0.
	/// </summary>
	float relativeOffsetX;
	/// <summary>
	/// One-shot flag so Update reacts to the huge plate finishing loading only once.
	/// </summary>
	bool hugeOn;
	bool isClick = false;
	public static bool isRepay = false;
	
	/// <summary>
	/// Page shown in the info panel, 0 to 3; see SetData.
	/// </summary>
	int dataIndex = 0;
	
	public void OnStart()
	{
		Destroy(ShopScript.goMySelf);
		
		hugeOn = true;
		infoAnchor.transform.localPosition = new Vector3( 2000f, 120f, -400f);
		infoStat = 0;
		wait = 10;
		relativeOffsetX = 1000f;
		isClick = false;
		
		// Fills the grid with the overall page up front, while the panel itself stays parked.
		SetOverAllScore();
		
		Menu_ExaHugePlate.HugePlateLoad(goHugePlateWindow.transform, false);
		Menu_ExaHugePlate.SetLocalPos(new Vector3(0f,7f,-200));
		
		// Past events get only the ranking button and an end-date line; current ones also get
		// rewards, plus entry and eP purchase only while stat is 1.
		if (!Menu_ExaBattlia.isBefore)
		{
			rankingButton.SetActive(true);
			rewardButton.SetActive(true);			
			
			if (Menu_ExaBattlia.exDat.stat==1) {
				entryButton.SetActive(true);
				buyEpButton.SetActive(true);
				
				// Two countdown wordings, switched once HugePlatePerfection reaches 1; the
				// [ff0000]...[-] pairs are NGUI colour tags.
				if (Menu_ExaBattlia.HugePlatePerfection < 1)
				{
					timeLimit.text = "モンスタ一達の勝利まで、あと[ff0000]" +
						Menu_ExaBattlia.remTime.day + "日[-]と[ff0000]" + Menu_ExaBattlia.remTime.hour + "時間" + 
						Menu_ExaBattlia.remTime.minute + "分[-]!";
				}
				else
				{
					timeLimit.text = "ヒュージプレートが完成しました。祝祭まであと[ff0000]" +
						Menu_ExaBattlia.remTime.day + "日[-]と[ff0000]" + Menu_ExaBattlia.remTime.hour + "時間" + 
						Menu_ExaBattlia.remTime.minute + "分[-]!";
				}
				
				// Day number from the remaining time: with turn_interval 100 and turn_num 5, full
				// is 500; a remaining time_stamp of 250 gives elapsed 250 and turnMon 2, so the
				// label shows day 3.
				int full = Menu_ExaBattlia.exDat.turn_interval * Menu_ExaBattlia.exDat.turn_num;
				int elapsed = full - (int)Menu_ExaBattlia.remTime.time_stamp;
				int turnMon = elapsed / Menu_ExaBattlia.exDat.turn_interval;
				
				Description.text = "現在、[ff0000]" + (turnMon+1) + "日目[-]のモンスターが出現中";
			} else {
				entryButton.SetActive(false);
				buyEpButton.SetActive(false);
				
				// Starts the festival in the main menu unless ExabattliaStatus already reads 2.
				if( MainMenuScript.ExabattliaStatus != 2 )
				{
					MainMenuScript.startExabattliaFestival();
				}
				
				timeLimit.text = "祝祭終了まで、あと[ff0000]" + Menu_ExaBattlia.remTime.day + "日[-]と[ff0000]" +
					Menu_ExaBattlia.remTime.hour + "時間" + Menu_ExaBattlia.remTime.minute + "分[-]!";
				
				Description.text = "祝祭中";
			}
		} else {
			timeLimit.text = Menu_ExaBattlia.exDat.validDate.ToString(2)+"に終了したエクサバトリアです";
			entryButton.SetActive(false);
			rankingButton.SetActive(true);
			rewardButton.SetActive(false);
			buyEpButton.SetActive(false);
			
			Description.text = "結果を確認できます";
		}
		
		// Static flag; when set, a dialog reports the returned eP and tokens and its OK goes to
		// repayOK.
		if (isRepay) {
			Utility.dispUtilityWindow(MenuCommon.WindowType.OK, "未使用のeP、トークンが\n返却されました", 
				Vector2.zero, gameObject, "repayOK", "はい" , null, null, "いいえ", false, "プレミアムメモリアを返喚する" ,true);
		}
		
		if (!Menu_ExaBattlia.isBefore) {
			webInfoButton.SetActive(true);
			
			// On the first visit the event info web page opens straight away.
			if (Menu_ExaBattlia.exDat.first) {
				OpenWeb();
			}
		} else {
			webInfoButton.SetActive(false);
		}
		
		sp_infoBtn.spriteName = "Menu_Exa_InfoBtn_0";
	}
	
	void repayOK()
	{
		ExabUtility.PlaySE_OK();
		
		Utility.HideUtilityWindow();
	}
	
	private void Update()
	{
		// Once the huge plate has loaded, a first visit only ends the download indicator;
		// otherwise closeInvalid is called.
		if (Menu_ExaHugePlate.isLoaded && hugeOn ) 
		{
			hugeOn = false;
			
			if (!Menu_ExaBattlia.exDat.first) {
				Menu_ExaBattlia.closeInvalid();
			} else {
				Menu_DownloadingScript.endIndicator();
			}
		}
		
		if (wait > 0) {
			wait--;
		}
		
		// Slide in: 1000 to 0 in ten frames, then the button sprite switches and taps are accepted
		// again.
		if (infoStat == 1) 
		{
			relativeOffsetX -= 100;
			if (relativeOffsetX <= 0f) 
			{
				relativeOffsetX = 0f;
				infoStat = 11;
				sp_infoBtn.spriteName = "Menu_Exa_InfoBtn_1";
				isClick = false;
			}
			
			infoAnchor.transform.localPosition = new Vector3( relativeOffsetX, 120f, -400f);
		} else if (infoStat == 3) {
			relativeOffsetX += 100;
			if (relativeOffsetX >= 1000f) {
				relativeOffsetX = 2000f;
				infoStat = 0;
			sp_infoBtn.spriteName = "Menu_Exa_InfoBtn_0";
				isClick = false;
			}
			
			infoAnchor.transform.localPosition = new Vector3( relativeOffsetX, 120f, -400f);
		}
		
		// Whenever no menu window is open, the head of getTitleList is shown as an earned-title
		// window and then removed from the list.
		if( MainMenuScript.IsMenuWindowDisplay == false )
		{
			if (MenuCommon.getTitleList.Count>0) {
				int titleId = MenuCommon.getTitleList[0];
				if (MasterData.PlayerTitle.ContainsKey(titleId)) {
					m_player_title playerTitle = MasterData.PlayerTitle[titleId];
					MainMenuScript.dispMenuWindow(
						MenuCommon.WindowType.OK, 
						string.Format(MenuCommon.WindowTextDataDict[00123], playerTitle.Name, playerTitle.getRewardName()), 
						Vector2.zero, null, null, "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
					MenuCommon.getTitleList.RemoveAt(0);
				}
			}
		}
	}
	
	/// <summary>
	/// This and the two handlers below are guarded by isClick and hand off to the Menu_ExaBattlia
	/// ancestor; the flag stays set until OnStart, a finished slide or Reset clears it.
	/// </summary>
	void TapEntry()
	{
		if (isClick) {
			return;
		}
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		
		Transform trExaBattlia = Find.FindParent(gameObject.transform, "Menu_ExaBattlia");
		trExaBattlia.GetComponent<Menu_ExaBattlia>().TapEntry();
	}
	
	void TapQuestMedal()
	{
		if (isClick) {
			return;
		}
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		
		Transform trExaBattlia = Find.FindParent(gameObject.transform, "Menu_ExaBattlia");
		trExaBattlia.GetComponent<Menu_ExaBattlia>().TapQuestMedal();
	}
	
	void TapRanking()
	{
		if (isClick) {
			return;
		}
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		
		Transform trExaBattlia = Find.FindParent(gameObject.transform, "Menu_ExaBattlia");
		trExaBattlia.GetComponent<Menu_ExaBattlia>().TapRanking();
	}
	
	IEnumerator webOpen()
	{
		int cnt = 0;
		while(cnt<3){
			cnt ++;
			yield return cnt;
		}
		
		OpenWeb();
	}
	
	void ClickWebInfo()
	{
		ExabUtility.PlaySE_OK();
		
		OpenWeb();
	}
	
	/// <summary>
	/// Masks menu input and adds a close button before showing the event info page in the web view.
	/// </summary>
	void OpenWeb()
	{
		MainMenuScript.dispMenuInputMask();
		MainMenuScript.dispWebViewCloseButton();
		MainMenuScript.setActiveWebView(true, DefineURL.ExabattliaInfo, false, false);
	}
	
	void ClickBuyEp()
	{
		// A tap while the eP window is already open is ignored.
		if (MEnu_ExaEpWindow.IsOpen()) {
			return;
		}
		
		ExabUtility.PlaySE_OK();
		
		Menu_Funds.HideMenuFunds();
		MEnu_ExaEpWindow.InitEpWindow(1);
	}
		
	/// <summary>
	/// From state 0 it resets to page 0 and starts sliding in; from 11 it starts sliding out;
	/// during a slide only the sound plays.
	/// </summary>
	void TapInfomation()
	{
		if (isClick) {
			return;
		}
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		if (infoStat == 0) 
		{
			infoStat = 1;
			relativeOffsetX = 1000f;
			infoAnchor.transform.localPosition = new Vector3( relativeOffsetX, 120f, -400f);
			dataIndex = 0;
			SetData();
		} else if (infoStat == 11)
		{
			infoStat = 3;
			relativeOffsetX = 0f;
			infoAnchor.transform.localPosition = new Vector3( relativeOffsetX, 120f, -400f);
		}
	}
	
	/// <summary>
	/// Steps forward and wraps after 3 to 0; without today's score page 2 is skipped, so from 1 it
	/// goes to 2 and then 3.
	/// </summary>
	void ClickRightBtn()
	{
		if (isClick) {
			return;
		}
		isClick = true;
		
		dataIndex ++;
		
		
		if( dataIndex>3 )
		{ dataIndex = 0; }
		
		if( dataIndex == 2 && Menu_ExaBattlia.haveNowTurnScore == false )
		{ dataIndex ++; }
		
		SetData();
	}
	
	/// <summary>
	/// Steps back and wraps below 0 to 3; without today's score, 3 goes to 2 and then 1.
	/// </summary>
	void ClickLeftBtn()
	{
		if (isClick) {
			return;
		}
		isClick = true;
		
		dataIndex --;
		
		if( dataIndex<0 )
		{ dataIndex = 3; }
		
		if( dataIndex == 2 && Menu_ExaBattlia.haveNowTurnScore == false )
		{ dataIndex --; }		
		
		SetData();
	}
		
	/// <summary>
	/// Clears the update-time label first, so only the ranking and overall pages, which set it
	/// again, show it.
	/// </summary>
	void SetData()
	{
		updateTime.text = "";
		
		switch (dataIndex) {
		case 0:
			SetRanking();
			break;
		case 1:
			SetUserSocre();
			break;
		case 2:
			SetUserTurnSocre();
			break;
		case 3:
			SetOverAllScore();
			break;
		}
	}

	void SetRanking()
	{
		infoTitle.text = "ランキング";
		
		// Destroy is deferred to the end of the frame, so old rows are still children while new
		// ones are added; Reset waits a frame before laying them out.
		int objCount = goScrollGrid.transform.childCount;
		if (objCount > 0) {
			for (int i = objCount - 1; i >= 0; i--) {
				Destroy(goScrollGrid.transform.GetChild(i).gameObject);
			}
		}
		
		GameObject currentThing;
		
		int index = 0;
		goScrollContentsRanking.SetActive(true);
		
		if (Menu_ExaBattlia.myRankingDataList.Count > 0 ) {
			foreach (Menu_ExaBattlia.MyRankingData myRankingData in Menu_ExaBattlia.myRankingDataList) {
				currentThing = (GameObject)Instantiate (goScrollContentsRanking);
				
				currentThing.transform.parent = goScrollGrid.transform;//親を設定
				currentThing.transform.localPosition = new Vector3 (1000, 200*index, 0);//位置
				currentThing.transform.localScale = new Vector3 (1, 1, 1);//サイズ
				currentThing.name = "Contents" + index;
				
				currentThing.transform.Find("title").GetComponent<UILabel>().text = myRankingData.ranking_name;
				currentThing.transform.Find("rank").GetComponent<UILabel>().text = myRankingData.my_order.ToString()+"位";
				currentThing.transform.Find("data").GetComponent<UILabel>().text = "集計時"+myRankingData.my_data.ToString() + myRankingData.unit;
				// A dif_text of "non" is shown as "-".
				if (string.Compare("non", myRankingData.dif_text)==0) {
					currentThing.transform.Find("up").GetComponent<UILabel>().text = "-";
				} else {
					currentThing.transform.Find("up").GetComponent<UILabel>().text = myRankingData.dif_text;	
				}
				
				index++;
			}
			// Ranking rows use an 80 cell height; the score pages use 50.
			goScrollGrid.GetComponentInChildren<UIGrid>().cellHeight = 80f;
			if (Menu_ExaBattlia.severUpdateTime != null) {
				updateTime.text = "[ff0000]※集計日時 : "+ Menu_ExaBattlia.severUpdateTime.ToString(7) + "[-]";
			}
		} else {
			// An empty ranking list shows the still-aggregating notice instead of any rows.
			updateTime.text = "[ff0000]※現在集計中です[-]";
		}
		
		goScrollContentsRanking.SetActive(false);
		
		StartCoroutine("Reset");
	}
	
	void SetUserSocre()
	{
		infoTitle.text = "個人実績(通算)";
		int objCount = goScrollGrid.transform.childCount;
		if (objCount > 0) {
			for (int i = objCount - 1; i >= 0; i--) {
				Destroy(goScrollGrid.transform.GetChild(i).gameObject);
			}
		}
		
		GameObject currentThing;
		
		int index = 0;
		goScrollContents.SetActive(true);
		
		// Same clone pattern as SetRanking with the generic row template, each row joining score
		// and unit.
		foreach (Menu_ExaBattlia.UserScore userScore in Menu_ExaBattlia.userScoreList ) 
		{
			currentThing = (GameObject)Instantiate (goScrollContents);
			
			currentThing.transform.parent = goScrollGrid.transform;//親を設定
			currentThing.transform.localPosition = new Vector3 (1000, 200*index, 0);//位置
			currentThing.transform.localScale = new Vector3 (1, 1, 1);//サイズ
			
			currentThing.name = "Contents" + index;
			
			currentThing.transform.Find("title").GetComponent<UILabel>().text = userScore.name;
			currentThing.transform.Find("data").GetComponent<UILabel>().text = userScore.score+userScore.unit;
			
			index++;
		}
		goScrollContents.SetActive(false);
		goScrollGrid.GetComponentInChildren<UIGrid>().cellHeight = 50f;
		StartCoroutine("Reset");
	}

	void SetUserTurnSocre()
	{
		infoTitle.text = "個人実績(本日)";
		int objCount = goScrollGrid.transform.childCount;
		if (objCount > 0) {
			for (int i = objCount - 1; i >= 0; i--) {
				Destroy(goScrollGrid.transform.GetChild(i).gameObject);
			}
		}
		
		GameObject currentThing;
		
		int index = 0;
		goScrollContents.SetActive(true);
		
		// Same as SetUserSocre but over userScoreNowTurnList.
		foreach( Menu_ExaBattlia.UserScore userScore in Menu_ExaBattlia.userScoreNowTurnList )
		{
			currentThing = (GameObject)Instantiate (goScrollContents);
			
			currentThing.transform.parent = goScrollGrid.transform;//親を設定
			currentThing.transform.localPosition = new Vector3 (1000, 200*index, 0);//位置
			currentThing.transform.localScale = new Vector3 (1, 1, 1);//サイズ
			
			currentThing.name = "Contents" + index;
			
			currentThing.transform.Find("title").GetComponent<UILabel>().text = userScore.name;
			currentThing.transform.Find("data").GetComponent<UILabel>().text = userScore.score+userScore.unit;
			
			index++;
		}
		goScrollContents.SetActive(false);
		goScrollGrid.GetComponentInChildren<UIGrid>().cellHeight = 50f;
		StartCoroutine("Reset");
	}
	
	void SetOverAllScore()
	{
		infoTitle.text = "全体実績";
		// When severUpdateTime is null the label keeps whatever it had, which is empty when
		// reached through SetData.
		if (Menu_ExaBattlia.severUpdateTime != null) {
			updateTime.text = "[ff0000]※集計日時 : "+ Menu_ExaBattlia.severUpdateTime.ToString(7) + "[-]";
		}
		
		int objCount = goScrollGrid.transform.childCount;
		if (objCount > 0) {
			for (int i = objCount - 1; i >= 0; i--) {
				Destroy(goScrollGrid.transform.GetChild(i).gameObject);
			}
		}
		
		GameObject currentThing;
		
		int index = 0;
		goScrollContents.SetActive(true);
		
		foreach(Menu_ExaBattlia.AllScore allSum in Menu_ExaBattlia.allScoreList )
		{
			currentThing = (GameObject)Instantiate (goScrollContents);
			
			currentThing.transform.parent = goScrollGrid.transform;//親を設定
			currentThing.transform.localPosition = new Vector3 (1000, 200*index, 0);//位置
			currentThing.transform.localScale = new Vector3 (1, 1, 1);//サイズ
			currentThing.name = "Contents" + index;
			
			currentThing.transform.Find("title").GetComponent<UILabel>().text = allSum.title;
			currentThing.transform.Find("data").GetComponent<UILabel>().text = allSum.data+allSum.unit;
			
			index++;
		}
		
		goScrollContents.SetActive(false);
			
		goScrollGrid.GetComponentInChildren<UIGrid>().cellHeight = 50f;
		
		StartCoroutine("Reset");
	}
	
	/// <summary>
	/// Runs one frame after a page is built, resets the scroll root and clip region, lays out the
	/// grid and finally re-enables taps.
	/// </summary>
	IEnumerator Reset()
    {
        int cnt = 0;
        while (cnt < 1)
        {
            cnt++;
            yield return cnt;
        }
		
		goScrollRoot.transform.localPosition = Vector3.zero;
		goScrollGrid.GetComponentInChildren<UIGrid>().Reposition();
		// NGUI clip range: centre (0, -55), size 550 by 250.
		goScrollRoot.GetComponent<UIPanel>().clipRange = new Vector4( 0, -55, 550, 250);
		goScrollRoot.GetComponent<UIDraggablePanel>().ResetPosition();
		goScrollRoot.GetComponent<UIDraggablePanel>().repositionClipping = true;
		
		isClick = false;
    }
	
	/// <summary>
	/// Same web-view sequence as OpenWeb, but for the bonus info page.
	/// </summary>
	void ClickBonusInfo()
	{
		ExabUtility.PlaySE_OK();
		
		MainMenuScript.dispMenuInputMask();
		MainMenuScript.dispWebViewCloseButton();
		MainMenuScript.setActiveWebView(true, DefineURL.ExabattliaBonusInfo, false, false);
	}
}
