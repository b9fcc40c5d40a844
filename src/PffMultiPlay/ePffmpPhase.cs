using UnityEngine;

namespace PffMultiPlay
{
	public enum ePffmpPhase{
		/// <summary>
		/// The enum's default value is Awake (0), not None, so None must be set explicitly.
		/// </summary>
		None					= -2,	// 何だか分からないけどセットされていない時はこれ
		Disconnect				= -1,	// 通信が切断されたらこれ
		Awake			= 0 ,	//プレイヤーが開幕で起きたとき
		Init			= 1,	//戦闘開始初期化
		BattleStartPlayer		= 2 ,	//プレイヤー開幕
		BattleStartEnemy		= 3 ,	//敵開幕
		MementSelect			= 4,	//祈りの確認、プレイヤー
		Puzzle					= 5 ,	//パネルパズル転送
		PrayEffect				= 6,	//祈り演出
		PreemptivePlayer		= 7 ,	//プレイヤー先制
		PreemptiveEnemy			= 8 ,	//敵先制
		PsEffectBeforeAction	= 9 ,	//プレミアムスキルアクション前
		JsEffectBeforeAction	= 10,	//ジョブスキルアクション前
		ActionPlayer			= 11,	//プレイヤーの行動
		ActionEnemy				= 12,	//エネミーの行動
		JsEffectAfterAction		= 13,	//ジョブスキルアクション後
		BattleEndEnemy			= 14,	//敵転送
		PsEffectAfterAction		= 15,	//プレミアムスキルアクション後
		TurnEnd					= 16,	//ターン終了
		Clear					= 17,	//敵ライフが0になったらこれ 
		LsGameOverAction		= 18,   //ゲームオーバーイベント
		GameOver				= 19,	//プレイヤーライフが0になったらこれ
		Continue				= 20,	//コンティニューを選んだらこれ
		End						= 21,	//戦闘を終了してよいときはこれ
	}
	/// <summary>
	/// Numbering starts at 1, so a zero value matches no queue.
	/// </summary>
	public enum ePffmpQueueType {
		PlayerA = 1,		// プレイヤ1キャラクタ 行動
		PlayerB = 2,		// プレイヤ2キャラクタ 行動
		PlayerC = 3,		// プレイヤ3キャラクタ 行動
		Enemy	= 4,		// 相手の行動(敵)
		Exec	= 5,		// 常時実行(AIプレイヤ未行動時代理行動を入れる場合やオートスキル用)
	}
}
