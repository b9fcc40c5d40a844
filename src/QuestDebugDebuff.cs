/*
 * Lets a player or enemy status effect be picked from a list and sent to a message target. Each
 * side keeps an index into a name array shown on its label and into a parallel id array of the
 * same length and order. The Left and Right handlers move that index with wraparound and refresh
 * the label, and OnPlayerDebuff or OnEnemyDebuff send the id at the index through SendMessage.
 * Initialize must supply the target before either send handler runs.
 */
using UnityEngine;

public class QuestDebugDebuff : MonoBehaviour
{
	private		GameObject	gobjMsgObject;
	public		UILabel		txtPlayerDebuff;
	private		int			mPlayerListId;
	public		UILabel		txtEnemyDebuff;
	private		int			mEnemyListId;

	/// <summary>
	/// Display names for the player list; entry i must describe playerDebuffIdList[i], since both
	/// arrays are read with mPlayerListId.
	/// </summary>
	private		string[]				strPlayerDebuff		= {
		"毒",
		"暗闇",
		"スリップ",
		"睡眠",
		"沈黙",
		"麻痺",
		"凍結",
		"呪い",
		"スロウ",
		"重ねうち",
		"みやぶる",
		"被ダメ"
	};
	private		Define.eStateEffectId[]	playerDebuffIdList	= {
		Define.eStateEffectId.poison,
		Define.eStateEffectId.darkness,
		Define.eStateEffectId.slip,
		Define.eStateEffectId.sleep,
		Define.eStateEffectId.silence,
		Define.eStateEffectId.paralysis,
		Define.eStateEffectId.freeze,
		Define.eStateEffectId.curse,
		Define.eStateEffectId.slow,
		Define.eStateEffectId.Repeatedly,
		Define.eStateEffectId.catchOut,
		Define.eStateEffectId.receiveDamageUp
	};

	/// <summary>
	/// Display names for the enemy list, paired by index with enemyDebuffIdList; the 37 names and
	/// 37 ids must stay in the same order.
	/// </summary>
	private		string[]				strEnemyDebuff		= {
		"炎ダウン",
		"氷ダウン",
		"雷ダウン",
		"土ダウン",
		"飛行付与",
		"攻撃ダウン",
		"防御ダウン(被ダメアップ)",
		"防御消滅",
		"魔法防御消滅",
		"毒",
		"暗闇",
		"バイオ",
		"ダメージダウン",
		"沈黙",
		"ストップ",
		"ゾンビ",
		"麻痺",
		"クリティカルダウン",
		"防御カット",
		"魔法防御カット",
		"回復効果ダウン",
		"物理被ダメアップ",
		"魔法被ダメアップ",
		"聖",
		"闇",
		"重ね撃ち",
		"地雷弾",
		"溜める",
		"みやぶる",
		"被ダメアップ(スタック)",
		"被ダメアップ",
		"被ダメアップ(シフトブレイク)",
		"被ダメアップ(ソニックハリセン)",
		"プレスキ",
		"誘雷1",
		"誘雷2",
		"フェイス"
	};
	private		EnemyDebuffIcon.eType[]	enemyDebuffIdList	= {
		EnemyDebuffIcon.eType.Fire,
		EnemyDebuffIcon.eType.Ice,
		EnemyDebuffIcon.eType.Thunder,
		EnemyDebuffIcon.eType.Earth,
		EnemyDebuffIcon.eType.Fly,
		EnemyDebuffIcon.eType.AtkDown,
		EnemyDebuffIcon.eType.DefDown,
		EnemyDebuffIcon.eType.DefErase,
		EnemyDebuffIcon.eType.MdefErase,
		EnemyDebuffIcon.eType.Poison,
		EnemyDebuffIcon.eType.Darkness,
		EnemyDebuffIcon.eType.Slip,
		EnemyDebuffIcon.eType.DamageDown,
		EnemyDebuffIcon.eType.Silence,
		EnemyDebuffIcon.eType.Stop,
		EnemyDebuffIcon.eType.Zombie,
		EnemyDebuffIcon.eType.Paralysis,
		EnemyDebuffIcon.eType.Critical,
		EnemyDebuffIcon.eType.DefCut,
		EnemyDebuffIcon.eType.MdefCut,
		EnemyDebuffIcon.eType.HealDown,
		EnemyDebuffIcon.eType.ReceivePhysicalUp,
		EnemyDebuffIcon.eType.ReceiveMagicUp,
		EnemyDebuffIcon.eType.Saint,
		EnemyDebuffIcon.eType.Dark,
		EnemyDebuffIcon.eType.ShootOverlaid,
		EnemyDebuffIcon.eType.MineBullets,
		EnemyDebuffIcon.eType.Charge,
		EnemyDebuffIcon.eType.CatchOut,
		EnemyDebuffIcon.eType.ReceiveUpStack,
		EnemyDebuffIcon.eType.ReceiveUp,
		EnemyDebuffIcon.eType.ReceiveUpShift,
		EnemyDebuffIcon.eType.ReceiveUpHarrisen,
		EnemyDebuffIcon.eType.PremEvasion,
		EnemyDebuffIcon.eType.LightningStorm0,
		EnemyDebuffIcon.eType.LightningStorm1,
		EnemyDebuffIcon.eType.Faith
	};

	public void Initialize(GameObject msgObj)
	{
		gobjMsgObject	= msgObj;
	}

	void Start()
	{
		// Both lists start on their first entry, and both labels are filled right away.
		mPlayerListId	= 0;
		mEnemyListId	= 0;

		PlayerDebufUpdate();
		EnemyDebuffUpdate();
	}



	private		void	PlayerDebufUpdate()
	{
		txtPlayerDebuff.text	= strPlayerDebuff[mPlayerListId];
	}

	private		void	OnPlayerDebuff()
	{
		// Sends the eStateEffectId at the current index as the message argument; gobjMsgObject is
		// null until Initialize runs.
		gobjMsgObject.SendMessage("OnDebugPlayerDebuff",	playerDebuffIdList[mPlayerListId]);
	}

	private		void	OnPlayerDebuffLeft()
	{
		// Left advances to the next entry; wrapping uses the name array's length, so with 12
		// player names index 11 goes to 0.
		mPlayerListId++;
		if (mPlayerListId >= strPlayerDebuff.Length) {
			mPlayerListId	= 0;
		}
		PlayerDebufUpdate();
	}

	private		void	OnPlayerDebuffRight()
	{
		// Right steps back; from 0 it wraps to the last entry, index 11 for the player list.
		mPlayerListId--;
		if (mPlayerListId < 0) {
			mPlayerListId	= strPlayerDebuff.Length-1;
		}
		PlayerDebufUpdate();
	}


	private		void	EnemyDebuffUpdate()
	{
		txtEnemyDebuff.text	= strEnemyDebuff[mEnemyListId];
	}

	private		void	OnEnemyDebuff()
	{
		gobjMsgObject.SendMessage("OnDebugEnemyDebuff",	enemyDebuffIdList[mEnemyListId]);
	}

	private		void	OnEnemyDebuffLeft()
	{
		mEnemyListId++;
		// Same wraparound over the 37 enemy names: index 36 returns to 0.
		if (mEnemyListId >= strEnemyDebuff.Length) {
			mEnemyListId	= 0;
		}
		EnemyDebuffUpdate();
	}

	private		void	OnEnemyDebuffRight()
	{
		mEnemyListId--;
		if (mEnemyListId < 0) {
			mEnemyListId	= strEnemyDebuff.Length-1;
		}
		EnemyDebuffUpdate();
	}
}
