/*
 * Builds debug scene objects in code. Hidden makes an inactive child with the given components,
 * Child does the same and then activates it, and Button, CharaView and Player are composed from
 * these two. Unity defers Awake for objects under an inactive parent, so callers build a subtree
 * under a Hidden root, set its fields, and activate the root last.
 */
using System;
using UnityEngine;

/// <summary>
/// デバッグ画面 (アビリティ確認・キャラ確認) の場面の部品を組む。
/// 場面の根 (DebugAC_Main / DebugCC_Main) が Awake の最初に使う
/// </summary>
public static class DebugSceneParts
{
	/// <summary>
	/// parent の子に部品付きのオブジェクトを作る
	/// </summary>
	public static GameObject Child(Transform parent, string name, params Type[] parts)
	{
		GameObject obj = Hidden(parent, name, parts);
		// Under an inactive parent this only marks the object itself active; its Awake runs once
		// all its ancestors are active.
		obj.SetActive(true);
		return obj;
	}

	/// <summary>
	/// 非表示で作る: 部品の欄を繋いでから SetActive(true) すると、その時 Awake が走る
	/// </summary>
	public static GameObject Hidden(Transform parent, string name, params Type[] parts)
	{
		GameObject obj = new GameObject(name);
		obj.SetActive(false);
		obj.transform.parent = parent;
		// Setting the parent keeps the world transform, so local position and scale are reset
		// afterwards to place the object at the parent's origin at unit scale.
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		foreach (Type t in parts)
		{
			obj.AddComponent(t);
		}
		return obj;
	}

	/// <summary>
	/// 押すと targets のそれぞれへ function を送るボタン
	/// </summary>
	public static GameObject Button(Transform parent, string name, string function, params GameObject[] targets)
	{
		GameObject obj = Child(parent, name, typeof(BoxCollider));
		foreach (GameObject target in targets)
		{
			// One UIButtonMessage is added per target, so two targets give two components sending
			// the same function; with no targets the object still gets its collider.
			UIButtonMessage msg = obj.AddComponent<UIButtonMessage>();
			msg.target = target;
			msg.functionName = function;
		}
		return obj;
	}

	/// <summary>
	/// キャラ表示 (CharaMgr と、SpriteStudio の根を子に持つアニメーション 1 つ)
	/// </summary>
	public static GameObject CharaView(Transform parent, string name)
	{
		GameObject obj = Child(parent, name);
		GameObject anim = Child(obj.transform, "Anim");
		Child(anim.transform, "Root", typeof(Script_SpriteStudio_Root));
		// If parent is active in the hierarchy, CharaMgr's Awake runs here, before gobjAnimList is
		// set; both callers in this code pass inactive parents.
		CharaMgr mgr = obj.AddComponent<CharaMgr>();
		mgr.gobjAnimList = new GameObject[] { anim };
		return obj;
	}

	/// <summary>
	/// 味方キャラ 1 人 (copyBase の子)。エフェクトは attackEffect に置く
	/// </summary>
	public static PlayerChara Player(GameObject copyBase, GameObject attackEffect, GameObject enemyController)
	{
		GameObject obj = Hidden(copyBase.transform, "PlayerChara", typeof(BattleCharaCommon), typeof(PlayerChara));
		PlayerChara chara = obj.GetComponent<PlayerChara>();
		chara.gobjCharaPosition = CharaView(obj.transform, "CharaPosition");
		// Its tap area, which the attack turns off.
		chara.gobjCharaPosition.AddComponent<BoxCollider>();
		chara.gobjJobSkill = Child(obj.transform, "JobSkill", typeof(JobSkillController));
		chara.gobjPremiumSkill = Child(obj.transform, "PremiumSkill", typeof(JobSkillController));
		chara.gobjSkillName = Child(obj.transform, "SkillName", typeof(PlayerJobSkill));
		chara.gobjSkillBonus = Child(obj.transform, "SkillBonus", typeof(PlayerJobSkillBonus));
		chara.gobjAbilityCharge = Child(obj.transform, "AbilityCharge", typeof(ChargeAbility));
		chara.gobjDebuffController = Child(obj.transform, "DebuffController", typeof(PlayerCharaDebuffController));
		chara.gobjStateHitEffect = Child(obj.transform, "StateHitEffect", typeof(StateHitEffectController));
		chara.gobjCriticalEffect = Child(obj.transform, "CriticalEffect", typeof(CriticalEffect));
		chara.gobjAttackEffect = attackEffect;
		chara.gobjEnemyController = enemyController;
		// PlayerChara and its parts wake only once copyBase's ancestors are active too; the
		// callers activate their character root afterwards.
		obj.SetActive(true);
		return chara;
	}
}
