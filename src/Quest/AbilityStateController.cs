/*
 * Keeps two fixed-size sets of party-wide effect slots: the enemy side in a static array made
 * once, and the player side inside the resume battle data. Every lookup goes through States and
 * Find, and Find returns the first enabled slot of the given effect type. SetState reuses a live
 * slot of the same type, so each side normally holds one live slot per type. A slot is freed by
 * calling Initialize on it, and turn expiry and every reset clear slots this way.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パーティ全体にかかるアビリティ効果(バフ)の管理。状態は再開データ (resumeBattle.playerAbilityState) に置く
/// </summary>
public class AbilityStateController : MonoBehaviour
{
	private static GameResData.StateEffect[] s_enemyState = NewStates();

	private static GameResData.StateEffect[] NewStates()
	{
		GameResData.StateEffect[] ret = new GameResData.StateEffect[ResumeData.PARTY_EFFECT_MAX];
		for (int i = 0; i < ret.Length; i++) ret[i] = new GameResData.StateEffect();
		return ret;
	}

	private static GameResData.StateEffect[] States(bool isPlayer)
	{
		if (!isPlayer) return s_enemyState;
		// The player states are created on first access, so a resume record without them still
		// yields a full set of empty slots.
		if (QuestResData.resumeBattle.playerAbilityState == null) QuestResData.resumeBattle.playerAbilityState = NewStates();
		return QuestResData.resumeBattle.playerAbilityState;
	}

	private static GameResData.StateEffect Find(bool isPlayer, Define.eAbilityEffectType type)
	{
		foreach (GameResData.StateEffect s in States(isPlayer))
		{
			if (s != null && s.enable && s.effectType == type) return s;
		}
		return null;
	}

	/// <summary>
	/// 効果を付ける。同じ効果は上書き (延長なら残りターンに足す)、空きがなければ残りの短いものと入れ替える
	/// </summary>
	public static void SetState(bool isPlayer, GameResData.CharaAbilityData abiData, int charaId = -1, bool isExtension = false, int option = -1)
	{
		GameResData.StateEffect[] states = States(isPlayer);
		Define.eAbilityEffectType type = abiData.data.effectType;
		GameResData.StateEffect s = Find(isPlayer, type);
		int oldTurn = s != null ? s.turn : 0;
		if (s == null)
		{
			int slot = -1;
			// The first pass takes the lowest-index slot that is empty or disabled.
			for (int i = 0; i < states.Length && slot < 0; i++) if (states[i] == null || !states[i].enable) slot = i;
			if (slot < 0)
			{
				slot = 0;
				// When all slots are busy, the one with the fewest turns left is overwritten. The
				// strict < keeps the lowest index on a tie, so turns 3, 1, 1 pick slot 1.
				for (int i = 1; i < states.Length; i++) if (states[i].turn < states[slot].turn) slot = i;
			}
			if (states[slot] == null) states[slot] = new GameResData.StateEffect();
			s = states[slot];
			oldTurn = 0;
		}
		// Initialize clears whatever the reused or evicted slot held before the new fields are
		// written.
		s.Initialize();
		s.enable = true;
		s.id = abiData.data.id;
		s.masterId = abiData.masterId;
		s.charaId = charaId;
		s.abiType = abiData.type;
		s.effectType = type;
		s.effectValue = abiData.data.effectValue;
		s.effectValue2 = abiData.data.effectValue2;
		// With isExtension the old remaining turns are added, so effectTurn 3 over 2 turns left
		// gives 5. Without it, or when the effect goes into a new slot (oldTurn 0), the turn is
		// just effectTurn.
		s.turn = abiData.data.effectTurn + (isExtension ? oldTurn : 0);
		s.count = abiData.data.count;
		s.option = option;
		s.isExtension = isExtension;
	}

	// 効果を重ねる: 既にあれば効果値と残りターンを足す
	public static void AddState(bool isPlayer, GameResData.CharaAbilityData abiData)
	{
		GameResData.StateEffect s = Find(isPlayer, abiData.data.effectType);
		if (s == null)
		{
			SetState(isPlayer, abiData);
			return;
		}
		// Values add but turns take the larger: a value of 10 plus 5 gives 15, and 2 turns left
		// against 4 gives 4. The other fields keep what the first effect set.
		s.effectValue += abiData.data.effectValue;
		s.turn = Mathf.Max(s.turn, abiData.data.effectTurn);
	}

	// 全効果の残りターンを延ばす
	public static void AddTurn(bool isPlayer, int turn)
	{
		foreach (GameResData.StateEffect s in States(isPlayer)) if (s != null && s.enable) s.turn += turn;
	}

	public static bool IsActiveState(bool isPlayer, Define.eAbilityEffectType type){ return Find(isPlayer, type) != null; }

	public static GameResData.StateEffect GetActiveAbilityData(bool isPlayer, Define.eAbilityEffectType type){ return Find(isPlayer, type); }

	// 枠番号で取る (無効な枠は null)
	public static GameResData.StateEffect GetActiveAbilityData(bool isPlayer, int slot)
	{
		GameResData.StateEffect[] states = States(isPlayer);
		if (slot < 0 || slot >= states.Length || states[slot] == null || !states[slot].enable) return null;
		return states[slot];
	}

	public static int GetActiveAbilityTurn(bool isPlayer, Define.eAbilityEffectType type)
	{
		GameResData.StateEffect s = Find(isPlayer, type);
		return s != null ? s.turn : 0;
	}

	public static int GetActiveAbilityTurn(bool isPlayer, int slot)
	{
		GameResData.StateEffect s = GetActiveAbilityData(isPlayer, slot);
		return s != null ? s.turn : 0;
	}

	// 効果値 (paramId 0: effectValue, 1: effectValue2)。なければ 0
	public static float GetStateValue(bool isPlayer, Define.eAbilityEffectType type, int paramId = 0)
	{
		GameResData.StateEffect s = Find(isPlayer, type);
		if (s == null) return 0f;
		return paramId == 1 ? s.effectValue2 : s.effectValue;
	}

	public int GetActiveAbilityNum()
	{
		int n = 0;
		foreach (GameResData.StateEffect s in States(true)) if (s != null && s.enable) n++;
		return n;
	}

	// id の効果が続いているか (isPlayer 側)
	public bool IsPlaySkillStateSub(int id, bool isPlayer)
	{
		foreach (GameResData.StateEffect s in States(isPlayer)) if (s != null && s.enable && s.id == id) return true;
		return false;
	}

	public static void ResetState(bool isPlayer, Define.eAbilityEffectType type)
	{
		GameResData.StateEffect s = Find(isPlayer, type);
		if (s != null) s.Initialize();
	}

	// 状態 id で解除 (isFast は表示を待たない)
	public static void ResetState(bool isPlayer, int id, bool isFast = false)
	{
		foreach (GameResData.StateEffect s in States(isPlayer)) if (s != null && s.enable && s.id == id) s.Initialize();
	}

	// プレミアムで付いた効果の解除 (isAll でなければプレミアムの効果だけ)
	public static void ResetPremiumState(Define.eAbilityEffectType type, bool isAll = false)
	{
		// This works on the player side only. With isAll false, an effect from any ability type
		// other than premium is left in place.
		GameResData.StateEffect s = Find(true, type);
		if (s == null) return;
		if (isAll || s.abiType == Define.eAbilityType.premium) s.Initialize();
	}

	// そのキャラのプレミアム詠唱を解除
	public static void ResetPremiumSingState(int charaId)
	{
		GameResData.StateEffect s = Find(true, Define.eAbilityEffectType.premSing);
		if (s != null && s.charaId == charaId) s.Initialize();
	}

	// ターン経過: 残りを減らし 0 で解除 (延長されたものも同じ)
	public void UpdateTurn()
	{
		// This counts down the player side only; an effect set with 3 turns is cleared on the
		// third call, when its turn reaches 0.
		foreach (GameResData.StateEffect s in States(true))
		{
			if (s == null || !s.enable) continue;
			s.turn--;
			if (s.turn <= 0) s.Initialize();
		}
	}

	// パーティの効果を全部消す
	public void PlayerReset()
	{
		// Disabled slots are cleared too, not just live ones.
		foreach (GameResData.StateEffect s in States(true)) if (s != null) s.Initialize();
	}
}
