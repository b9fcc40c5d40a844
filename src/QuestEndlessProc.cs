/*
 * In endless mode, finds the shared Menu_EndlessNextBattle component at startup and forwards the
 * next, retire and defeat buttons to its startBattleEnd. Each button checks the current NextStatus
 * and acts only when it is NON, so a press in any other status does nothing. Next passes code 3
 * with no objects. Retire passes 2 and defeat passes 1, both along with the top and bottom
 * objects.
 */
using UnityEngine;

public class QuestEndlessProc : MonoBehaviour 
{
	
	GameObject goNextBattle=null;
	Menu_EndlessNextBattle nextBattle = null;

	public GameObject gobjTop;
	public GameObject gobjBottom;
	
	// Use this for initialization
	void Start () 
	{
		// When not in endless mode, both references stay null. The click handlers return early in
		// that case, but IsActive, GetState and InitStatus read nextBattle directly, so they may
		// only be called in endless mode.
		if(Menu_PartyScript.IsEndless == false)
		{
			return;
		}
		
		goNextBattle = Menu_EndlessNextBattle.GetInstance(); 
		nextBattle = goNextBattle.GetComponent<Menu_EndlessNextBattle>();
		nextBattle.InitNextStatus();
	}
	
	//アクティブ状態かどうか
	public bool IsActive()
	{
		return nextBattle.NextStatus != Menu_EndlessNextBattle.eNextStatus.NON;
	}
	
	//現在のステータスを取得
	public Menu_EndlessNextBattle.eNextStatus GetState()
	{
		return nextBattle.NextStatus;	
	}

	//ステータスに応じて更新
	public void UpdateState()
	{
		if(goNextBattle != null)
		{
			switch(nextBattle.NextStatus)
			{
				case Menu_EndlessNextBattle.eNextStatus.NON: //非アクティブ
					break;
				case Menu_EndlessNextBattle.eNextStatus.BATTLE_END_ACCESS: //クエスト終了時のテロップ
					break;
				case Menu_EndlessNextBattle.eNextStatus.BLOCK_CLEAR:
					break;
				case Menu_EndlessNextBattle.eNextStatus.NEXT_BATTLE: //バトルをはじめるか、報酬を選択か、やめるか
					break;
				case Menu_EndlessNextBattle.eNextStatus.RETIRE: //やめる選択をした時の演出
					break;
			}
		}
	}
	
	//ステータスを初期状態へ戻す
	//※バトルから始まった時点で通過するのでまだ判定しない
	public void InitStatus()
	{
		nextBattle.InitNextStatus();
	}
	
	//次のバトルへいくボタンが押された
	public void Click_Next()
	{
		if(goNextBattle == null){return;}
		
		Menu_EndlessNextBattle.eNextStatus state = nextBattle.NextStatus;

		switch(state)
		{
			// Any status other than NON falls through the switch unhandled.
			case Menu_EndlessNextBattle.eNextStatus.NON:
				
				nextBattle.startBattleEnd(3,QuestResData.exaTurnList, null, null);
							
				break;
		}
	}
	
	//ここで終わるボタンが押された
	public void Click_Retire()
	{
		if(goNextBattle == null){return;}
		
		Menu_EndlessNextBattle.eNextStatus state = nextBattle.NextStatus;

		switch(state)
		{
			case Menu_EndlessNextBattle.eNextStatus.NON:
				
				// Unlike Click_Next, this passes the top and bottom objects to startBattleEnd.
				nextBattle.startBattleEnd(2,QuestResData.exaTurnList, gobjTop, gobjBottom);

				break;
		}
	}
	
	//敗北した
	public void Click_Faild()
	{
		if(goNextBattle == null){return;}
		
		Menu_EndlessNextBattle.eNextStatus state = nextBattle.NextStatus;

		switch(state)
		{
			case Menu_EndlessNextBattle.eNextStatus.NON:
				
				nextBattle.startBattleEnd(1,QuestResData.exaTurnList, gobjTop, gobjBottom);
				break;
		}
	}
}
