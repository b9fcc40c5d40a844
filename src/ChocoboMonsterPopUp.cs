/*
 * A popup over an enemy on the map, with two stages: an exclamation mark (goCheck) and a battle
 * button (goBattle). Tapping the exclamation makes this popup the selected one through the static
 * selectID, switches it to the battle button and runs a route search on ChocoboMap. Tapping the
 * battle button reports the battle position and the enemy. isBtnTapOK blocks taps while an
 * animation is playing, and the static btnEnable gates taps for every popup at once. When another
 * popup becomes selected, CheckSelectID sends this one back to the exclamation.
 */
using System;
using System.Collections;
using UnityEngine;
using MapFormat;

public class ChocoboMonsterPopUp : ChocoboBase
{
	/// <summary>
	/// Static, so one value is shared by every popup instance.
	/// </summary>
	public static bool btnEnable = false;

	public GameObject goCheck;
	public GameObject goBattle;

	int bID;
	Animation animEx;
	Animation animBt;
	bool isBtnTapOK = false;
	string myID;
	int x;
	int y;

	//-- Class.ChocoboPopUp ------------------------------------------------------
	static string selectID = string.Empty;

	//カーソルの選択位置を初期化しておく.
	public static void InitSelectID(){
		// An empty value means no popup counts as selected.
		selectID = string.Empty;
	}

	public void Init( int bid, string id ){

		// エクスクラメーション用
		goCheck.SetActive(true);
		// The object is activated briefly because GetComponentInChildren skips inactive objects by
		// default; it is hidden again right after.
		animEx = goCheck.GetComponentInChildren<Animation>();
		goCheck.SetActive(false);

		// バトルボタン用
		goBattle.SetActive(true);
		animBt = goBattle.GetComponentInChildren<Animation>();
		goBattle.SetActive(false);

		bID = bid;			//エディットデータの受信
		isBtnTapOK = false;	//ボタンタップ可否

		myID = id;
		// id needs at least three '_'-separated parts, with integers at positions 1 and 2. For
		// example, "e_3_7" gives x = 3 and y = 7; otherwise int.Parse throws.
		string[] tmp = id.Split(new char[]{'_'});
		x = int.Parse(tmp[1]);
		y = int.Parse(tmp[2]);
	}

	public void InCheckAnim()
	{
		// Stops the battle-button coroutine so it cannot show the button again after the popup
		// returns to the exclamation.
		StopCoroutine("BattlePopInCtrl");
		isBtnTapOK = false;						//ボタンをクリックさせない
		goBattle.SetActive( false );
		goCheck.SetActive( true );
		if (animEx == null)
		{
			animEx = goCheck.GetComponentInChildren<Animation>();
		}

		animEx.wrapMode = WrapMode.Once;
		animEx.Play("BattleCheck_In");
		StartCoroutine("InCheckAnimCtrl");
	}

	private IEnumerator InCheckAnimCtrl(){
		if (animEx == null)
			yield break;

		// Each yield waits one frame; taps stay blocked until the intro animation ends.
		while( animEx.IsPlaying("BattleCheck_In") ){
			yield return 1;
		}
		animEx.wrapMode = WrapMode.Loop;
		animEx.Play("BattleCheck_Stay");
		isBtnTapOK = true;

		yield break;
	}

	public void OutCheckAnim()
	{
		isBtnTapOK = false;
		
		// If the exclamation is visible, it plays its exit animation and then destroys the popup;
		// otherwise the popup is destroyed at once.
		if( goCheck.activeSelf){
			goBattle.SetActive( false );
			goCheck.SetActive(true);
			if (animEx == null)
			{
				animEx = goCheck.GetComponentInChildren<Animation>();
			}

			animEx.wrapMode = WrapMode.Once;
			animEx.Play("BattleCheck_Out");
			StartCoroutine("OutCheckAnimCtrl");
		}else{
			Destroy(gameObject);
		}
	}
	private IEnumerator OutCheckAnimCtrl(){
		if (animEx == null)
			yield break;

		while( animEx.IsPlaying("BattleCheck_Out") ){
			yield return 1;
		}
		Destroy(gameObject);
		yield break;
	}

	//バトルポップアップを開始
	public void StartBattlePop(){
		isBtnTapOK = false;
		goBattle.SetActive( false );
		goCheck.SetActive(true);
		if (animEx == null)
		{
			animEx = goCheck.GetComponentInChildren<Animation>();
		}

		animEx.wrapMode = WrapMode.Once;
		// BattlePopInCtrl waits for this exit animation to finish before it shows the battle
		// button.
		animEx.Play("BattleCheck_Out");
		StartCoroutine("BattlePopInCtrl");
		StartCoroutine("CheckSelectID");
	}

	//クリック判定(チェック)
	private void CheckTap(){
		// Taps are ignored while API_Access.AccessSemaphore is set.
		if( API_Access.AccessSemaphore ){
			return;
		}

		if( isBtnTapOK == false ){
			return;
		}

		if( ! btnEnable ){
			return;
		}


		//バトルポップアップを開始.
		selectID = myID;
		// selectID must be set before this call. StartCoroutine runs CheckSelectID up to its first
		// yield, and a mismatch there would send the popup straight back to the exclamation.
		// Setting it also ends the waiting loop of any previously selected popup.
		StartBattlePop();

		// マップ選択位置の保存
		ChocoboMap.GetInstance().SelectChipX = x;
		// The map selection is stored before routeSearch, which runs right after.
		ChocoboMap.GetInstance().SelectChipY = y;

		// ルート検索実行
		ChocoboMap.GetInstance().routeSearch( true, false );
		OnEventEnemyExclamationTap( bID );
	}
	private IEnumerator BattlePopInCtrl(){

		if (animEx == null)
			yield break;

		while( animEx.IsPlaying("BattleCheck_Out") ){
			yield return 1;
		}
		goBattle.SetActive( true );
		goCheck.SetActive(false);
		if (animBt == null)
		{
			animBt = goBattle.GetComponentInChildren<Animation>();
		}

		animBt.wrapMode = WrapMode.Loop;
		animBt.Play("BattleButton_Stay");
		isBtnTapOK = true;

		yield break;
	}

	//(選択ポップアップ消えろ)
	private IEnumerator CheckSelectID(){
		// The loop runs while this popup is still selected. It ends when another popup takes
		// selectID or when InitSelectID clears it.
		while( string.Compare( selectID, myID ) == 0 ){
			yield return 1;
		}
		
		// InCheckAnim also stops BattlePopInCtrl and blocks taps until the exclamation animation
		// finishes.
		InCheckAnim();
		
		yield break;
	}

	//クリック判定(バトルボタン)
	private void BattleTap(){
		if( API_Access.AccessSemaphore ){
			return;
		}

		if( isBtnTapOK == false ){
			return;
		}

		// Unlike the exclamation, the battle button also ignores taps while the chocobo is moving.
		if( ChocoboMap.GetInstance().isChocoboMove ){
			return;
		}

		if( ! btnEnable ){
			return;
		}

		//共通ダイアログにて詳細表示を行う.
		ChocoboMap.GetInstance().MapOperationDisable();//マップイベント制限をかける

		// Both stages are hidden and taps are blocked, so the battle cannot be triggered twice.
		isBtnTapOK = false;		//ボタンタップ制限
		goCheck.SetActive( false );
		goBattle.SetActive( false );

		//戦闘座標
		Vector4 battlePosition = new Vector4 ( ChocoboMap.GetInstance().NowChipX,ChocoboMap.GetInstance().NowChipY,x,y );
		// x and y hold the current chip position; z and w hold this enemy's chip position.
		OnEventBattlePosition ( battlePosition );

		OnEventEnemyBattleTap ( bID );
	}
}
