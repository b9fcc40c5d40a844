/*
 * Keeps one enemy's buff, debuff and ailment states in a dictionary keyed by eType, creating each
 * IconData entry lazily on first touch. Add sets a state, SetParam and SetExtension adjust it, and
 * UpdateTurn (per turn) and UpdateCount (per use) count it down and clear it at zero. Clearing
 * keeps the entry in the dictionary with isSet false, so callers read a state through isSet rather
 * than by whether its key is present.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵のバフ/デバフ(状態アイコン)の管理: 種類ごとの残りターン・回数・値
/// </summary>
public class EnemyDebuffIcon : MonoBehaviour
{
	// 状態の種類。StateProtectBase 以降は状態異常(マスターの耐性番号はここからの差)
	public enum eType
	{
		none = 0,
		// 強化
		AtkUp,
		MgcUp,
		DefUp,
		MdefUp,
		Critical,
		Reflecting,
		Charge,
		Fly,
		Bowl,
		Faith,
		PremEvasion,
		// 弱体
		AtkDown,
		DefDown,
		DamageDown,
		HealDown,
		DefCut,
		MdefCut,
		DefErase,
		MdefErase,
		ReceiveUp,
		ReceivePhysicalUp,
		ReceiveMagicUp,
		ReceiveUpHarrisen,
		ReceiveUpShift,
		ReceiveUpStack,
		ShootOverlaid,
		LightningStorm0,
		LightningStorm1,
		MineBullets,
		CatchOut,
		// 属性弱体
		Fire,
		Ice,
		Thunder,
		Earth,
		Saint,
		Dark,
		// 状態異常
		StateProtectBase = 100,
		Poison = StateProtectBase,
		Bio,
		Darkness,
		Silence,
		Paralysis,
		Stop,
		Slip,
		Zombie,
		all = 200,
	}

	// 1 種類分の状態
	public class IconData
	{
		public eType type;
		public bool isSet;
		public int turn;		// 残りターン (-1 は無期限)
		public int count;		// 回数
		public int param0;
		public int param1;
		public bool isExtension;

		public void Clear()
		{
			isSet = false;
			turn = 0;
			count = 0;
			param0 = 0;
			param1 = 0;
			isExtension = false;
		}
	}

	private Dictionary<eType, IconData> mData = new Dictionary<eType, IconData>();
	private bool mIsActive = true;

	// 強化(バフ)か
	public static bool IsBuffType(eType type)
	{
		// Buffs are the contiguous range AtkUp..PremEvasion; every other value counts as a debuff
		// here, including the attribute debuffs and the ailments from 100 upward.
		return type >= eType.AtkUp && type <= eType.PremEvasion;
	}

	/// <summary>
	/// On a miss this creates and stores an unset entry, so even read-only calls such as GetTurn
	/// add keys.
	/// </summary>
	public IconData GetDataOne(eType type)
	{
		IconData data;
		if (!mData.TryGetValue(type, out data))
		{
			data = new IconData();
			data.type = type;
			mData[type] = data;
		}
		return data;
	}

	public IconData[] GetIconDatas()
	{
		List<IconData> list = new List<IconData>();
		foreach (IconData d in mData.Values)
		{
			if (d.isSet) list.Add(d);
		}
		return list.ToArray();
	}

	// 付与 (同じ種類は上書き)
	public void Add(eType type, int turn, int count = 0, int param0 = 0, int param1 = 0)
	{
		if (type == eType.none) return;
		// Overwrites every field of an existing entry except isExtension.
		IconData data = GetDataOne(type);
		data.isSet = true;
		data.turn = turn;
		data.count = count;
		data.param0 = param0;
		data.param1 = param1;
	}

	// 残りターンと回数の書き換え (負の値は変えない)
	public void SetParam(eType type, int turn, int count)
	{
		IconData data = GetDataOne(type);
		if (!data.isSet) return;
		if (turn >= 0) data.turn = turn;
		if (count >= 0) data.count = count;
	}

	public void SetExtension(eType type, bool isExtension)
	{
		GetDataOne(type).isExtension = isExtension;
	}

	// 付与中なら残りターン (無期限は 1), なければ 0
	public int GetSetNum(eType type)
	{
		IconData data = GetDataOne(type);
		if (!data.isSet) return 0;
		// Example: turn -1 gives 1, and turn 3 gives 3.
		return data.turn < 0 ? 1 : data.turn;
	}

	public int GetTurn(eType type)
	{
		IconData data = GetDataOne(type);
		return data.isSet ? data.turn : 0;
	}

	public bool IsSet()
	{
		foreach (IconData d in mData.Values) if (d.isSet) return true;
		return false;
	}

	public bool IsSetDebuff()
	{
		foreach (IconData d in mData.Values) if (d.isSet && !IsBuffType(d.type)) return true;
		return false;
	}

	// 回数を 1 減らし、0 で解除
	public void UpdateCount(eType type)
	{
		IconData data = GetDataOne(type);
		if (!data.isSet) return;
		// A state added with the default count 0 drops to -1 on its first use and is cleared, as
		// is one with count 1.
		data.count--;
		if (data.count <= 0) data.Clear();
	}

	// ターン経過: 残りターンを減らし、0 で解除 (延長中は 1 ターン据え置き)
	public void UpdateTurn()
	{
		foreach (IconData d in mData.Values)
		{
			// States with turn < 0 are never counted down.
			if (!d.isSet || d.turn < 0) continue;
			// Example: turn 2 with the extension set stays at 2 on the first tick, becomes 1 on
			// the next and is cleared on the third.
			if (d.isExtension)
			{
				d.isExtension = false;
				continue;
			}
			d.turn--;
			if (d.turn <= 0) d.Clear();
		}
	}

	public void Reset()
	{
		foreach (IconData d in mData.Values) d.Clear();
	}

	public void Reset(eType type)
	{
		GetDataOne(type).Clear();
	}

	public void ResetBuff()
	{
		Reset();
	}

	public void ResetBuff(eType type)
	{
		Reset(type);
	}

	// 弱体だけ解除
	public void ResetDebuff()
	{
		foreach (IconData d in mData.Values) if (!IsBuffType(d.type)) d.Clear();
	}

	public void SetActive(bool isActive)
	{
		mIsActive = isActive;
		gameObject.SetActive(isActive);
	}
}
