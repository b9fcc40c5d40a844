/*
 * Owns effect prefabs as children, each carrying an AttackEffect, and forwards character, offset
 * and play requests to every child. Effects are loaded under a name built from the ability type
 * and number, kept inactive, and later started by name. IsPlaying reports whether any child is
 * still active.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラの攻撃・アビリティ演出 (AbilityPrefab の子) を読み込み、名前で再生する
/// </summary>
public class AttackEffectController : MonoBehaviour
{
	// アニメーションのユーザーデータから送るメッセージ
	// 値渡し (呼び手は default(ReceiveData) を埋め、1 つを書き換えながら何度も送る)
	public struct ReceiveData
	{
		public string str;
		public int num;
		public Vector2 point;
		public int masterAbiId;
		public GameObject gobjSender;
	}

	private GameObject gobjChara;
	private Vector2 mPositionOfs;
	private List<GameObject> mDebugEffect = new List<GameObject>();

	public void Initialize(GameObject chara)
	{
		gobjChara = chara;
		foreach (Transform t in transform)
		{
			AttackEffect e = t.GetComponent<AttackEffect>();
			if (e != null) e.Initialize(chara, chara);
		}
	}

	public void SetCharacter(GameObject chara)
	{
		gobjChara = chara;
		foreach (Transform t in transform)
		{
			AttackEffect e = t.GetComponent<AttackEffect>();
			if (e != null) e.SetCharacter(chara);
		}
	}

	// 種類と番号から演出名 (7 → "Ability_007")
	public string GetAbilityName(int id, Define.eAbilityType type)
	{
		switch (type)
		{
		// The "000" format pads to at least three digits, so 7 gives "Summon_007" and 1234 gives
		// "Summon_1234".
		case Define.eAbilityType.summon:		return "Summon_" + id.ToString("000");
		case Define.eAbilityType.monster:		return "Mon_SpAttack_" + id.ToString("000");
		case Define.eAbilityType.magicCombo:	return "Ability_Mc_" + id.ToString("000");
		default:								return "Ability_" + id.ToString("000");
		}
	}

	private AttackEffect Find(string name)
	{
		Transform t = transform.Find(name);
		return t != null ? t.GetComponent<AttackEffect>() : null;
	}

	public bool IsEnableAbility(string name){ return transform.Find(name) != null; }

	// 演出を子に読み込む (無ければ何もしない)
	public void JoinAbility(int id, Define.eAbilityType type, GameObject parent)
	{
		string name = GetAbilityName(id, type);
		// Joining the same name twice does nothing while the effect sits directly under this
		// object, because IsEnableAbility looks only at direct children.
		if (IsEnableAbility(name)) return;
		GameObject prefab = Resources.Load("AbilityPrefab/" + name) as GameObject;
		if (prefab == null) return;
		GameObject obj = Instantiate(prefab);
		obj.name = name;
		obj.transform.parent = (parent != null ? parent : gameObject).transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		obj.SetActive(false);
		AttackEffect e = obj.GetComponent<AttackEffect>();
		// The new effect learns its character only if Initialize or SetCharacter has already run;
		// otherwise it starts without one.
		if (e != null && gobjChara != null) e.Initialize(gobjChara, gobjChara);
	}

	// 子の演出を名前で再生する
	public void Set(string name, Vector3 targetTrans, Vector3 ofs, bool isAnimTrans, bool isSkipNon)
	{
		foreach (Transform t in transform)
		{
			AttackEffect e = t.GetComponent<AttackEffect>();
			// The first child whose Set accepts the name stops the search, so at most one effect
			// plays per call.
			if (e != null && e.Set(name, targetTrans, ofs, isAnimTrans, isSkipNon)) return;
		}
	}

	// 親を決めて再生 (target の位置から)
	public void SetParent(string name, GameObject target, bool isLeft)
	{
		foreach (Transform t in transform)
		{
			AttackEffect e = t.GetComponent<AttackEffect>();
			// the effect prefab joined under that name, or a prefab holding such an effect
			if (e == null || t.name != name && !e.IsSetEffect(name)) continue;
			e.SetStartRoot(isLeft, target);
			return;
		}
	}

	// 位置を指定して再生
	public void SetFree(string name, Vector3 position, Vector3 offset, bool isCoordinate, bool isLeft)
	{
		// The offset is added into the target point and a zero offset is passed on; isCoordinate
		// becomes Set's isAnimTrans.
		Set(name, position + offset, Vector3.zero, isCoordinate, false);
	}

	public void SetPosition(Vector3 pos){ transform.localPosition = pos; }

	public void SetPositionOfs(float x, float y)
	{
		mPositionOfs = new Vector2(x, y);
		foreach (Transform t in transform)
		{
			AttackEffect e = t.GetComponent<AttackEffect>();
			if (e != null) e.SetPositionOfs(x, y);
		}
	}

	public bool IsPlaying()
	{
		// Any active child counts, including children without an AttackEffect, such as debug
		// objects.
		foreach (Transform t in transform) if (t.gameObject.activeSelf) return true;
		return false;
	}

	public void SetAnimEnd()
	{
		foreach (Transform t in transform)
		{
			AttackEffect e = t.GetComponent<AttackEffect>();
			if (e != null) e.SetAnimEnd(true);
		}
	}

	public void DestroyChild()
	{
		// Destroy takes effect at the end of the frame, so removing children while looping over
		// them does not disturb the loop.
		foreach (Transform t in transform) Destroy(t.gameObject);
	}

	// デバッグ画面
	public bool DebugIsSetEffect(int type, int id){ return IsEnableAbility(GetAbilityName(id, (Define.eAbilityType)type)); }
	public void DebugAddEffect(GameObject obj){ obj.transform.parent = transform; mDebugEffect.Add(obj); }
	/// <summary>
	/// Entries already destroyed by DestroyChild compare equal to null and are skipped.
	/// </summary>
	public void DebugReset(){ foreach (GameObject o in mDebugEffect) if (o != null) Destroy(o); mDebugEffect.Clear(); }
}
