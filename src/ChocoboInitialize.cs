using System.Collections.Generic;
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
		// The battle's monsters (from the monster table) make the monster list and their places,
		// enemy i at entry i; a monster id 0 ends the list.
		GameResData.questMonsterDataList = new List<GameResData.QuestMonsterParam>();
		GameResData.enemyPosData = new List<GameResData.EnemyPositionData>();
		int num = battle.Monster != null ? Mathf.Min(battle.Monster.Length, GameResData.QuestBattleData.ENEMY_MAX) : 0;
		for (int i = 0; i < num && battle.Monster[i] != 0; i++)
		{
			int monsterId = battle.Monster[i];
			if (MasterData.UnitMonsterData == null || !MasterData.UnitMonsterData.ContainsKey(monsterId)) continue;
			GameResData.QuestMonsterParam monster = new GameResData.QuestMonsterParam();
			monster.grapId = monsterId;
			monster.maxHp = monster.hp = MasterData.UnitMonsterData[monsterId].HP;
			battleData.enemyId[i] = GameResData.questMonsterDataList.Count;
			GameResData.questMonsterDataList.Add(monster);
			GameResData.EnemyPositionData position = new GameResData.EnemyPositionData();
			// A place not in the table is place 1.
			Dictionary<int, m_battle_monster_position> places = MasterData.BattleMonsterPositionData;
			int positionId = battle.Position != null && i < battle.Position.Length ? battle.Position[i] : 1;
			if (places != null && !places.ContainsKey(positionId)) positionId = 1;
			if (places != null && places.ContainsKey(positionId))
			{
				position.x = places[positionId].PosX;
				position.y = places[positionId].PosY;
			}
			battleData.positionId[i] = GameResData.enemyPosData.Count;
			GameResData.enemyPosData.Add(position);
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
