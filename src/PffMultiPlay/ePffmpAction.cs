using UnityEngine;

namespace PffMultiPlay
{
	public enum ePffmpAction {
		PremiumSkill		= 0, // プレミアムスキル
		Ability				= 1, // アビリティ
		Prayer				= 2, // 祈り
		Normal				= 3, // 通常行動
		JsPreemptive		= 4, // プレエンプティブ見切り、ワンシャンフー
		JsEffectBefore		= 5, // 見切り、ワンシャンフー、反射
		JsEffectAfter		= 6, // 封縛、炎封じ、風封じ 
		LsGameOver			= 7, // 炎、風、雷、雨、ゲームオーバーイベント管理用
		JobSkill			= 8, // ジョブスキル
		/// <summary>
		/// Debug sits at 100, apart from the game actions numbered 0 to 8.
		/// </summary>
		Debug				=100,
	};
	
}
