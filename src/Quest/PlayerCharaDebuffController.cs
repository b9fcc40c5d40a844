/*
 * Keeps SLOT_MAX status slots for one player character; a slot is live only while isActive, and
 * Find returns the first active slot with a given id. Add reuses that id's slot, then an inactive
 * slot, then the slot with the fewest remaining turns. TurnUpdate, SubDebuffTurn and CountUpdate
 * count effects down, and DataResume copies slots back from saved data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤーキャラ 1 人分のバフ/状態異常 (再開データの枠数と同じ数を持つ)
/// </summary>
public class PlayerCharaDebuffController : MonoBehaviour
{
	public enum eResetType { all = 0, buff, debuff, forceOnly, }
	// 1 種類分のバフ/デバフ
	public class DebuffData
	{
		public Define.eStateEffectId id;
		public bool isActive;
		public int turn;
		public int param0;
		public int param1;
		public int option;
		public bool isExtension;
		public int count;

		public DebuffData Clone(){ return (DebuffData)MemberwiseClone(); }
	}

	private const int SLOT_MAX = ResumeData.DEBUFF_MAX;
	private DebuffData[] mData = new DebuffData[SLOT_MAX];
	private int mId;
	private bool mIsActive = true;
	private PlayerChara.EAnim mAnim = PlayerChara.EAnim.Stand;

	// 状態異常(悪い効果)か
	public static bool IsDebuff(Define.eStateEffectId id)
	{
		// Debuffs are ids up to slow in enum order, plus receiveDamageUp; every other id counts as
		// a buff.
		return id <= Define.eStateEffectId.slow || id == Define.eStateEffectId.receiveDamageUp;
	}

	public void Initialize(int id)
	{
		mId = id;
		for (int i = 0; i < SLOT_MAX; i++) mData[i] = new DebuffData();
	}

	private DebuffData Find(Define.eStateEffectId id)
	{
		for (int i = 0; i < SLOT_MAX; i++)
		{
			if (mData[i] != null && mData[i].isActive && mData[i].id == id) return mData[i];
		}
		return null;
	}

	/// <summary>
	/// 状態を付ける。同じ状態は上書き、枠が埋まっていれば最も残りの短いものと入れ替える
	/// turn が負なら無期限
	/// </summary>
	public void Add(Define.eStateEffectId id, int turn, int param0 = 0, int param1 = 0, int count = 0, int option = 0)
	{
		// Creates the slots here if Initialize was never called.
		if (mData[0] == null) Initialize(mId);
		DebuffData d = Find(id);
		if (d == null)
		{
			int slot = -1;
			for (int i = 0; i < SLOT_MAX && slot < 0; i++) if (!mData[i].isActive) slot = i;
			if (slot < 0)
			{
				slot = 0;
				// Starts from slot 0 and never picks a later slot with negative turns; for
				// example, turns {3, 1, -1, 2} choose slot 1.
				for (int i = 1; i < SLOT_MAX; i++) if (mData[i].turn >= 0 && mData[i].turn < mData[slot].turn) slot = i;
			}
			d = mData[slot];
		}
		d.id = id;
		d.isActive = true;
		d.turn = turn;
		d.param0 = param0;
		d.param1 = param1;
		d.count = count;
		d.option = option;
		// The extension flag is cleared on every add, including when a slot is overwritten.
		d.isExtension = false;
	}

	public DebuffData GetDataOne(Define.eStateEffectId id)
	{
		DebuffData d = Find(id);
		if (d != null) return d;
		// A missing id gives a fresh inactive record that is not stored, rather than null.
		d = new DebuffData();
		d.id = id;
		return d;
	}

	public DebuffData[] GetDataAll()
	{
		if (mData[0] == null) Initialize(mId);
		return mData;
	}

	public bool IsSetBuff(Define.eStateEffectId id){ return Find(id) != null; }

	public int GetDebuffNum()
	{
		int n = 0;
		foreach (DebuffData d in mData) if (d != null && d.isActive && IsDebuff(d.id)) n++;
		return n;
	}

	public int GetBuffNum()
	{
		int n = 0;
		foreach (DebuffData d in mData) if (d != null && d.isActive && !IsDebuff(d.id)) n++;
		return n;
	}

	public void Reset(int id)
	{
		DebuffData d = Find((Define.eStateEffectId)id);
		if (d != null) d.isActive = false;
	}

	public void ResetAll(eResetType type)
	{
		foreach (DebuffData d in mData)
		{
			if (d == null || !d.isActive) continue;
			bool isDebuff = IsDebuff(d.id);
			if (type == eResetType.all || (type == eResetType.debuff && isDebuff) || (type == eResetType.buff && !isDebuff)) d.isActive = false;
		}
	}

	// ターン経過: 残りを減らし 0 で解除 (負は無期限、延長中は据え置き)
	public void TurnUpdate()
	{
		foreach (DebuffData d in mData)
		{
			if (d == null || !d.isActive || d.turn < 0) continue;
			// An extension skips one decrement and is then cleared; for example, turn 2 lasts
			// three updates before it ends.
			if (d.isExtension) { d.isExtension = false; continue; }
			d.turn--;
			if (d.turn <= 0) d.isActive = false;
		}
	}

	// クエストのバフ減少: 良い効果の残りターンを更に減らす
	public void SubDebuffTurn(int turn)
	{
		foreach (DebuffData d in mData)
		{
			if (d == null || !d.isActive || d.turn < 0 || IsDebuff(d.id)) continue;
			// The result can drop below 0, and any value of 0 or less ends the effect; for
			// example, 3 minus 5 ends it.
			d.turn -= turn;
			if (d.turn <= 0) d.isActive = false;
		}
	}

	// 良い効果の残りターンを延ばす
	public void AddBuffTurn(int turn)
	{
		foreach (DebuffData d in mData)
		{
			if (d == null || !d.isActive || d.turn < 0 || IsDebuff(d.id)) continue;
			d.turn += turn;
		}
	}

	// 回数を 1 減らして残りを返す。0 で解除
	public int CountUpdate(Define.eStateEffectId id)
	{
		DebuffData d = Find(id);
		if (d == null) return 0;
		d.count--;
		if (d.count <= 0)
		{
			d.count = 0;
			d.isActive = false;
		}
		// Returns 0 when the effect ends; for example, a count of 1 goes to 0 and deactivates the
		// slot.
		return d.count;
	}

	// 再開データから戻す
	public void DataResume(DebuffData[] datas)
	{
		if (mData[0] == null) Initialize(mId);
		for (int i = 0; i < SLOT_MAX; i++)
		{
			// Each slot gets its own copy, so later changes leave the saved array untouched;
			// missing or null entries become empty slots.
			mData[i] = (datas != null && i < datas.Length && datas[i] != null) ? datas[i].Clone() : new DebuffData();
		}
	}

	public void SetActive(bool isActive)
	{
		mIsActive = isActive;
		gameObject.SetActive(isActive);
	}

	// 状態の見た目をキャラのアニメに合わせる
	public void UpdateBuff(PlayerChara.EAnim anim, int charaId = 0)
	{
		mAnim = anim;
	}
}
