/*
 * Builds the character-check debug screen under this object. It uses the same ally character and
 * BattleCommon setup as the ability screen, then adds a panel with a character list, a view-only
 * monster list and a row of buttons. Groups are created inactive, wired, then activated, so each
 * component's Awake finds its fields filled; activating the panel wakes both lists at once.
 */
using UnityEngine;

/// <summary>
/// キャラ確認画面の場面: 画面の部品を組んで欄に繋ぐ (Awake の最初に呼ぶ)
/// </summary>
public partial class DebugCC_Main : MonoBehaviour {

	private void BuildScene()
	{
		Transform root = gameObject.transform;

		// 味方キャラ 1 人とそのエフェクト置き場
		GameObject chara = DebugSceneParts.Hidden(root, "CharacterController", typeof(DebugCC_CharaController));
		DebugCC_CharaController cc = chara.GetComponent<DebugCC_CharaController>();
		cc.gobjCopyBase = DebugSceneParts.Child(chara.transform, "CopyBase");
		cc.gobjAttackEffect = DebugSceneParts.Child(chara.transform, "AttackEffect", typeof(AttackEffectController));
		cc.gobjBattleMain = DebugSceneParts.Child(chara.transform, "BattleMain");
		DebugSceneParts.Player(cc.gobjCopyBase, cc.gobjAttackEffect, gobjEnemyController);
		chara.SetActive(true);
		gobjCharacterController = chara;

		GameObject common = DebugSceneParts.Hidden(root, "BattleCommon", typeof(BattleCommon));
		common.GetComponent<BattleCommon>().gobjEnemy = gobjEnemyController;
		common.SetActive(true);
		gobjBattleCommon = common;

		// 画面を横に送るパネル: キャラ一覧・操作・モンスター一覧
		GameObject panel = DebugSceneParts.Hidden(root, "Panel", typeof(BoxCollider), typeof(DebugCC_SceneMgr));
		// The manager gets the character root before the panel is woken.
		panel.GetComponent<DebugCC_SceneMgr>().gobjCharacterController = chara;

		// キャラ一覧 (タップで選び、同じキャラをもう一度タップで開始)
		GameObject list = DebugSceneParts.Hidden(panel.transform, "CharaList", typeof(DebugCC_CharaList));
		// The cell sends its messages to the list itself, while the list sends its own messages to
		// this object.
		GameObject cell = ListCell(list, "Chara", list);
		cell.AddComponent<BoxCollider>();
		cell.AddComponent<UIButtonMessage>().functionName = "OnCharaTouch";
		DebugCC_CharaList cl = list.GetComponent<DebugCC_CharaList>();
		cl.gobjCopyObject = cell;
		cl.gobjCursor = DebugSceneParts.Child(list.transform, "Cursor");
		cl.gobjMessageObj = gameObject;
		list.SetActive(true);
		gobjCharaList = list;

		// モンスター一覧 (見るだけ)
		GameObject monsters = DebugSceneParts.Hidden(panel.transform, "MonsterList", typeof(DebugCC_MonsterList));
		DebugCC_MonsterList ml = monsters.GetComponent<DebugCC_MonsterList>();
		// Monster cells get no collider or UIButtonMessage, unlike the character cell.
		ml.gobjCopyObject = ListCell(monsters, "Monster", monsters);
		ml.gobjCursor = DebugSceneParts.Child(monsters.transform, "Cursor");
		ml.gobjMessageObj = gameObject;
		monsters.SetActive(true);

		// Awake for the scene manager and both lists runs here, after their copy objects, cursors
		// and message targets are set.
		panel.SetActive(true);

		// ボタン (開始・戻るは画面の根とパネルの両方へ)
		DebugSceneParts.Button(panel.transform, "StartBtn", "OnStartBtn", gameObject, panel);
		DebugSceneParts.Button(panel.transform, "BackBtn", "OnBackBtn", gameObject, panel);
		DebugSceneParts.Button(panel.transform, "MonsterSelBtn", "OnMonsterSelBtn", panel);
		DebugSceneParts.Button(panel.transform, "UpBtn", "OnUp", list);
		DebugSceneParts.Button(panel.transform, "DownBtn", "OnDown", list);
		// Each of these 18 names becomes a button whose message is "On" plus the name, sent only
		// to this object; Chara02Joy, for example, sends OnChara02Joy.
		string[] anims = { "Chara00Stay", "Chara01Stand", "Chara02Joy", "Chara03Down", "Chara04Damage", "Chara05CAMotion", "Chara06In", "Chara07Summon", "Chara08SummonEnd",
			"CharaAttack", "CharaSpecial", "CharaPosLeft", "CharaPosRight", "WeaponLeft", "WeaponRight", "WeaponTypeLeft", "WeaponTypeRight", "LauncherBack" };
		foreach (string name in anims)
		{
			DebugSceneParts.Button(panel.transform, name, "On" + name, gameObject);
		}
	}

	// 一覧の 1 マス (キャラ表示と番号)。一覧が複製する元
	private static GameObject ListCell(GameObject list, string name, GameObject msgObject)
	{
		GameObject cell = DebugSceneParts.CharaView(list.transform, name);
		cell.AddComponent<DebugCC_ListChara>().gobjMessageObj = msgObject;
		return cell;
	}
}
