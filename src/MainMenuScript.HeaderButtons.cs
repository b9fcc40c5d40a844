/*
 * Handles the main menu's header-area buttons. Going back pops entries off backStateManager and
 * redisplays the entry left on top through changeBodyMenu. The web-view buttons close or navigate
 * the in-app page and toggle its close and support-center buttons. The quest tabs switch the quest
 * category and reopen quest selection through the footer. QuestStageInitialize fills
 * GameResData.questData from quest master data before a battle starts.
 */
using UnityEngine;

public partial class MainMenuScript : MonoBehaviour {

	//戻るボタン処理:破棄型
	public void pushBackButton_Pop(int popNum = 1){
		TutorialCommon.SetCursorActive(false);
		EscapekeyEnabled = true;
		// With more than two entries, popNum entries are popped before peeking, so popNum must
		// leave at least one entry. For example, Count 4 with popNum 2 leaves 2 entries and
		// redisplays the new top.
		if (backStateManager.Count > 2) {
			//Popで戻る回数をpopNumに指定
			for (int num = 0; num < popNum; ++num) { backStateManager.Pop(); }
			//返却量判定
			ReturnData returnDataFin = backStateManager.Peek();

			//画面を変更
			changeBodyMenu(returnDataFin.returnScene, returnDataFin.returnGameObject, returnDataFin.returnMethodName, returnDataFin.returnArgumentObject, false, false, false, false);

		}else if(backStateManager.Count > 1){
			//backStateManagerから1つ画面情報をPopで削除
			backStateManager.Pop();
			//返却量判定
			ReturnData returnDataFin = backStateManager.Peek();

			//画面を変更
			changeBodyMenu(returnDataFin.returnScene, returnDataFin.returnGameObject, returnDataFin.returnMethodName, returnDataFin.returnArgumentObject, true, true, false, false);

		}else if(backStateManager.Count > 0) {
			//返却量判定
			ReturnData returnDataFin = backStateManager.Peek();

			//画面を変更
			changeBodyMenu(returnDataFin.returnScene, returnDataFin.returnGameObject, returnDataFin.returnMethodName, returnDataFin.returnArgumentObject, true, true, false, false);
		}
		// Runs after every branch, including when the stack is empty and no screen change
		// happened.
		chocoboDoor.dispOthers (false);
	}

	//戻るボタン処理:バックステックから打ち上げたい時
	public static void popBackState(){
		// Pops without calling changeBodyMenu, so the shown screen stays the same until the next
		// redisplay.
		backStateManager.Pop();
	}

	//webView_closeButton ---------------------------
	void pushWebViewCloseButton(){
		SoundDrv.PlaySe ("se1001");
		closeMenuInputMask ();
		//webniew close
		closeWebView();
		//WebViewコンテキスト画面のクローズボタン非表示
		closeWebViewCloseButton ();
		//WebView戻る
		closeWebViewBFButton ();
		//サポートセンターへのボタン表示を戻す
		closeSupportButton ();
	}
	//webView_BackButton ----------------------------
	void pushWebViewBackButton(){
		// Navigation runs as JavaScript inside the page, so it follows the web view's own history
		// and leaves backStateManager unchanged.
		webViewObject.EvaluateJS("history.back();");
	}
	//webView_forwardButton -------------------------
	void pushWebViewForwardButton(){
		webViewObject.EvaluateJS("history.forward();");
	}
	//webView_閉じるボタンを表示させたいとき
	public static void dispWebViewCloseButton(){
		// These static helpers reach the UI through the static mainMenuScript instance, so that
		// instance must be assigned before they are called.
		mainMenuScript.windowManager.closeWebView.SetActive(true);
	}
	//webView_閉じるボタンを閉じる時
	public static void closeWebViewCloseButton(){
		mainMenuScript.windowManager.closeWebView.SetActive(false);
	}

	//webView_戻る、進むボタンを表示させたいとき
	public static void dispWebViewBFButton(){
	}
	//webView_戻る、進むボタンを閉じる時
	public static void closeWebViewBFButton(){
	}

	//----------- サポートセンター関連
	//gotoサポートセンター
	void pushGotoSupportButton(){
		SoundDrv.PlaySe ("se1001");
		Application.OpenURL (DefineURL.SupportURL);
	}
	//サポートセンターボタンを表示させたいとき
	public static void dispSupportButton(){
		mainMenuScript.windowManager.supportCenter.SetActive(true);
	}
	//サポートセンターボタンを閉じる時
	public static void closeSupportButton(){
		mainMenuScript.windowManager.supportCenter.SetActive(false);
	}

	//モード切り替えcallbackmethod
	void pushChangeQuestModeButton(){
		// Categories 0, 1 and 2 cycle in order. From 2 the increment gives 3, which wraps to 0.
		int nextQuestCategory = (int)MenuCommon.nowQuestCategorie + 1; //現在のカテゴリをインクリメントして取得
		if (nextQuestCategory >= 3) { //インクリメントした値が最大値以上ならリセットして先頭を参照
			nextQuestCategory = 0;
		}
		changeQuestCategory ((MenuCommon.QuestType)nextQuestCategory); //カテゴリの変更を行い
		FooterMenuScript.footerFunc (MenuCommon.MenuType.Quest);//クエスト選択画面に戻る

	}
	//ノーマルモード切り替え
	void pushNormalQuestModeTab(){
		// Returning early when the tab is already active avoids reloading the quest screen.
		if (MenuCommon.nowQuestCategorie == MenuCommon.QuestType.Normal) 
		{
			//モードの変更がないので切り替えしない
			return;
		}
		changeQuestCategory (MenuCommon.QuestType.Normal);	//モード変更       
		FooterMenuScript.footerFunc (MenuCommon.MenuType.Quest);//クエスト選択画面に戻る
	}

	//プラチナ
	void pushSpecialQuestModeTab(){
		if (MenuCommon.nowQuestCategorie == MenuCommon.QuestType.Special) 
		{
			//モードの変更がないので切り替えしない
			return;
		}
		changeQuestCategory (MenuCommon.QuestType.Special);	//モード変更       
		FooterMenuScript.footerFunc (MenuCommon.MenuType.Quest);//クエスト選択画面に戻る
	}

	//ゴールドラッシュ
	void pushGilQuestModeTab(){
		//Rankが30未満ならボタンを機能させない
		if (MenuCommon.UserCore.Rank < 30)
		{
			//Rankが未開放ならボタンを機能させない
			return;
		}
		if (MenuCommon.nowQuestCategorie == MenuCommon.QuestType.Gil) 
		{
			//モードの変更がないので切り替えしない
			return;
		}
		changeQuestCategory (MenuCommon.QuestType.Gil);	//モード変更       
		FooterMenuScript.footerFunc (MenuCommon.MenuType.Quest);//クエスト選択画面に戻る
	}

	//--- クエスト戦闘向けデータセット用 静的処理 ---

	//クエストに向かうときに戦闘前データとしてデフォルト値セットするための静的関数
	public static void QuestStageInitialize(){

		//プレイヤーHPなど戦闘に引き継ぐ情報をここで初期化
		GameResData.PlayerWorkInit();

		// Only regular quests read quest master data. Exabattlia skips this block entirely, and
		// the chocobo dungeon is handled below.
		if (Menu_PartyScript.IsExabattlia == false && Menu_PartyScript.IsChocoboDungeon == false) {
			//クエストマスタから選択クエスト情報検索して選択クエスト難易度で戦闘開始のデフォルト値を設定
			m_quest questData = Utility.getQuestStageData(Menu_QuestScript.SelectMapID, Menu_QuestScript.SelectQuestID);
	
			//選択クエストの情報をセット クエストパラメータを初期化
			if (!QuestResData.resumeBattle.IsPlaying) {
				// While a resumed battle is playing, the existing questData is kept and only the
				// fields below are overwritten, so its other values survive.
				GameResData.questData = new GameResData.QuestData(0);
			}
			GameResData.questData.isExa = false;
			GameResData.questData.groupId = Menu_QuestScript.SelectMapID;
			GameResData.questData.lv = Menu_QuestScript.SelectQuestID;
			GameResData.questData.groupTitle = questData.GTitle;
			GameResData.questData.questTitle = questData.QTitle;
			GameResData.questData.questText = MenuCommon.questOpeningText;				//クエスト時の導入テキスト保持
			GameResData.questData.questTextEd= MenuCommon.questEndingText;				//クエストクリア時の導入テキスト保持
			GameResData.questData.userExp = questData.UserExp;
			GameResData.questData.picDifficulty = questData.PicDifficulty;
			GameResData.questData.bgm = questData.Bgm;
			GameResData.questData.itemType = questData.ItemType; 
			GameResData.questData.itemId = questData.ItemId;
			// The tutorial flag needs both IsTutorial and the selected map being the tutorial
			// group.
			GameResData.questData.isTutorialQuest = IsTutorial && Menu_QuestScript.SelectMapID == Define.NEW_TUTORIAL_GID;	// チュートリアルのマップ
		}

		//チョコボダンジョン
		if (Menu_PartyScript.IsChocoboDungeon) {
			// The chocobo dungeon always gets fresh QuestData(0), even while resuming, and none of
			// the master fields set above.
			GameResData.questData = new GameResData.QuestData(0);
		}

	}
}
