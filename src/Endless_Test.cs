/*
 * Drives a test screen for endless mode. Start shows the block and floor from
 * Menu_Endless.statusData and takes the Menu_EndlessNextBattle component. Update then polls its
 * NextStatus every frame, acts on block clear, next battle or retire, and resets the status. The
 * click handlers start a battle end with result code 3, 2 or 1, but only while the status is NON.
 */
using UnityEngine;

public class Endless_Test : MonoBehaviour {

	public UILabel ulBlock;	//どのブロックに居るか
	public UILabel ulFloor;	//現在に挑戦回数(すれ違いマジック１だから10階に言っても１だよ）

	GameObject goNextBattle;
	Menu_EndlessNextBattle nextBattle;

	// Use this for initialization
	void Start () {

		ulBlock.text = Menu_Endless.statusData.n_block + " block";

		ulFloor.text = Menu_Endless.statusData.n_floor + " floor";

		goNextBattle = Menu_EndlessNextBattle.GetInstance();
		nextBattle = goNextBattle.GetComponent<Menu_EndlessNextBattle>();
		// Resets NextStatus so the first Update does not act on a status left from an earlier
		// screen.
		nextBattle.InitNextStatus();
	}

	// Update is called once per frame
	void Update () {
		if(goNextBattle != null){

			switch(nextBattle.NextStatus){
				case Menu_EndlessNextBattle.eNextStatus.NON:
					break;
				case Menu_EndlessNextBattle.eNextStatus.BATTLE_END_ACCESS:
					//呼び出しがかかった瞬間
					break;
				case Menu_EndlessNextBattle.eNextStatus.BLOCK_CLEAR:
					//ブロック完了

					Menu_PartyScript.ReturnFixParty();
					SeqList.MainMenu.EntryLoading();
					Menu_PartyScript.IsEndless = false;
					break;
				case Menu_EndlessNextBattle.eNextStatus.NEXT_BATTLE:
					//次の戦闘(おそらくデータのアップデートと表記のアップデートくらい）

					ulFloor.text = Menu_Endless.statusData.n_floor + " floor";//すれ違い１の場合でも10オために挑戦することはあるよ！

					break;
				case Menu_EndlessNextBattle.eNextStatus.RETIRE:
					//リタイア
					SeqList.Endless_End.EntryLoading();
					//リタイアボタンも同じリンク先
					break;
			}

			// Runs every frame, even for NON, so each non-NON status is handled exactly once.
			nextBattle.InitNextStatus();
		}
	}

	void Click_Next(){
		if(goNextBattle == null){
			return;
		}
		switch(nextBattle.NextStatus){
			case Menu_EndlessNextBattle.eNextStatus.NON:
				// A click made while another status is pending is ignored until Update resets the
				// status.
				nextBattle.startBattleEnd(3,null,null,null);//クリア
				break;
		}
	}

	void Click_Retire(){
		if(goNextBattle == null){
			return;
		}
		switch(nextBattle.NextStatus){
			case Menu_EndlessNextBattle.eNextStatus.NON:
				nextBattle.startBattleEnd(2,null,null,null);//リタイア
				break;
		}
	}

	void Click_Faild(){
		if(goNextBattle == null){
			return;
		}
		switch(nextBattle.NextStatus){
			case Menu_EndlessNextBattle.eNextStatus.NON:
				nextBattle.startBattleEnd(1,null,null,null);//敗北
				break;
		}
	}
}
