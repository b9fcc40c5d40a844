/*
 * Builds the ability-check debug screen under this object and stores each group's root in this
 * class's fields. It makes an ally character with its effect holders, a BattleCommon, a message
 * window, and a side-scrolling panel that holds the ability list and its buttons. Each group is
 * made inactive with DebugSceneParts.Hidden, wired, and only then activated, so every component's
 * Awake sees its fields already set.
 */
using UnityEngine;

/// <summary>
/// アビリティ確認画面の場面: 画面の部品を組んで欄に繋ぐ (Awake の最初に呼ぶ)
/// </summary>
public partial class DebugAC_Main : MonoBehaviour {

	private void BuildScene()
	{
		Transform root = gameObject.transform;

		// 味方キャラ 1 人とそのエフェクト置き場
		GameObject chara = DebugSceneParts.Hidden(root, "CharacterController", typeof(DebugAC_CharaController));
		DebugAC_CharaController cc = chara.GetComponent<DebugAC_CharaController>();
		cc.gobjCopyBase = DebugSceneParts.Child(chara.transform, "CopyBase");
		cc.gobjAttackEffect = DebugSceneParts.Child(chara.transform, "AttackEffect", typeof(AttackEffectController));
		cc.gobjBattleMain = DebugSceneParts.Child(chara.transform, "BattleMain");
		// gobjEnemyController is passed with whatever value it holds when BuildScene runs, and
		// BattleCommon below gets the same value.
		DebugSceneParts.Player(cc.gobjCopyBase, cc.gobjAttackEffect, gobjEnemyController);
		// Activating the root here wakes CharaView, PlayerChara and the effect holders, which were
		// all built under this still-inactive object.
		chara.SetActive(true);
		gobjCharacterController = chara;

		GameObject common = DebugSceneParts.Hidden(root, "BattleCommon", typeof(BattleCommon));
		common.GetComponent<BattleCommon>().gobjEnemy = gobjEnemyController;
		common.SetActive(true);
		gobjBattleCommon = common;

		// メッセージ窓 (アイコンは 1 行に最大 6 個)
		GameObject msg = DebugSceneParts.Hidden(root, "MsgWindow", typeof(MsgWindow));
		// The window gets these as one array, Icon0 to Icon5 in order.
		GameObject[] icons = new GameObject[6];
		for (int i = 0; i < icons.Length; i++)
		{
			icons[i] = DebugSceneParts.Child(msg.transform, "Icon" + i, typeof(UISprite));
		}
		msg.GetComponent<MsgWindow>().gobjIcon = icons;
		msg.SetActive(true);
		gobjMsgWindow = msg;

		// 画面を横に送るパネル
		GameObject panel = DebugSceneParts.Hidden(root, "Panel", typeof(BoxCollider), typeof(DebugAC_SceneMgr));

		// アビリティ一覧 (1 ページ 10 個。ボタンの元 1 つを一覧が複製する)
		GameObject list = DebugSceneParts.Hidden(panel.transform, "AbilityList", typeof(DebugAC_AbilityList));
		GameObject btn = DebugSceneParts.Hidden(list.transform, "AbilityBtn", typeof(BoxCollider), typeof(DebugAC_AbilityBtn), typeof(UIButtonMessage));
		DebugAC_AbilityBtn ab = btn.GetComponent<DebugAC_AbilityBtn>();
		ab.gobjMsgObject = gameObject;
		ab.labelName = DebugSceneParts.Child(btn.transform, "Label", typeof(UILabel)).GetComponent<UILabel>();
		btn.GetComponent<UIButtonMessage>().functionName = "OnAbilityBtn";
		// This does not run the button's Awake yet, because the list above it is still inactive;
		// that waits until the panel is activated further down.
		btn.SetActive(true);
		list.GetComponent<DebugAC_AbilityList>().gobjCopyObject = btn;
		list.SetActive(true);
		gobjAbilityList = list;

		DebugAC_SceneMgr mgr = panel.GetComponent<DebugAC_SceneMgr>();
		mgr.gobjCharacterController = chara;
		mgr.gobjAbilityList = list;
		// Activating the panel last wakes the scene manager, the list and its button together,
		// after the manager holds both references.
		panel.SetActive(true);

		// ボタン (種類の読み込みは画面の根とパネルの両方へ)
		DebugSceneParts.Button(panel.transform, "CommandBtn", "OnCommandBtn", gameObject, panel);
		DebugSceneParts.Button(panel.transform, "SummonBtn", "OnSummonBtn", gameObject, panel);
		DebugSceneParts.Button(panel.transform, "MonsterBtn", "OnMonsterBtn", gameObject, panel);
		DebugSceneParts.Button(panel.transform, "SuportBtn", "OnSuportBtn", gameObject, panel);
		DebugSceneParts.Button(panel.transform, "BackBtn", "OnBackBtn", panel);
		DebugSceneParts.Button(panel.transform, "UpBtn", "OnUp", list);
		DebugSceneParts.Button(panel.transform, "DownBtn", "OnDown", list);
		DebugSceneParts.Button(panel.transform, "CharaPosLeft", "OnCharaPosLeft", gameObject);
		DebugSceneParts.Button(panel.transform, "CharaPosRight", "OnCharaPosRight", gameObject);
		DebugSceneParts.Button(panel.transform, "LauncherBack", "OnLauncherBack", gameObject);
	}
}
