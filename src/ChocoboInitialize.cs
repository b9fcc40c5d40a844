using UnityEngine;

/// <summary>
/// Chocobo dungeon side of the quest start object: sets up battle 0 (the only battle slot the
/// dungeon uses) from the chocobo battle whose alert was tapped on the map.
/// </summary>
public class ChocoboInitialize : MonoBehaviour
{
	private int chocoboMonsterId = -1;

	public int ChocoboMonsterId
	{
		get { return chocoboMonsterId; }
	}

	public void SetChocoboMonster(int bid)
	{
		chocoboMonsterId = bid;
		if (MasterData.QuestBattleChocoboData == null || !MasterData.QuestBattleChocoboData.ContainsKey(bid))
		{
			Utility.LogWarning("ChocoboInitialize: no chocobo battle " + bid);
			return;
		}
		m_quest_battle battle = MasterData.QuestBattleChocoboData[bid];
		GameResData.QuestBattleData battleData = new GameResData.QuestBattleData();
		battleData.bgId = battle.Bg;
		battleData.kind = battle.Kind;
		battleData.sortType = battle.SortType;
		battleData.gil = battle.Gil;
		// Enemy i is entry i of the battle's monster list (GameResData.questMonsterDataList); a
		// monster id 0 ends the list.
		int num = battle.Monster != null ? Mathf.Min(battle.Monster.Length, GameResData.QuestBattleData.ENEMY_MAX) : 0;
		for (int i = 0; i < num && battle.Monster[i] != 0; i++)
		{
			battleData.enemyId[i] = i;
			battleData.positionId[i] = battle.Position != null && i < battle.Position.Length ? battle.Position[i] : i;
		}
		for (int i = 0; battle.Element != null && i < battle.Element.Length && i < battleData.element.Length; i++)
		{
			battleData.element[i] = battle.Element[i];
		}
		if (GameResData.questBattleData == null || GameResData.questBattleData.Length == 0)
		{
			GameResData.questBattleData = new GameResData.QuestBattleData[1];
		}
		if (GameResData.questBattleData[0] != null)
		{
			battleData.dropData = GameResData.questBattleData[0].dropData;
		}
		GameResData.questBattleData[0] = battleData;
	}
}
