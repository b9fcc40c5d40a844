using System.Collections.Generic;

public partial class MainMenuScript
{
	/// <summary>
	/// クエストの道順 (questData.rootId: サーバーが決めたバトル番号の並び) のバトルを作る:
	/// バトルごとに battle master (エンドレスはその表) の行から QuestBattleData を 1 つ、
	/// その敵を questMonsterDataList に、敵の位置を enemyPosData に並べる。
	/// ドロップは Quest_start / エンドレスの返事がこの後で書き込む。エクサとチョコボダンジョンは自分で作る
	/// </summary>
	public static void SetQuestBattleData()
	{
		if (GameResData.questData == null || GameResData.questData.rootId == null) return;
		if (Menu_PartyScript.IsExabattlia || Menu_PartyScript.IsChocoboDungeon) return;
		if (GameResData.questData.isExa || GameResData.questData.isChocoboDungeon) return;

		bool isEndless = Menu_PartyScript.IsEndless;
		Dictionary<int, m_quest_battle> battles = isEndless ? MasterData.QuestBattleEndlessData : MasterData.QuestBattleData;
		Dictionary<int, m_unit_monster> monsters = isEndless ? MasterData.UnitEndlessMonsterData : MasterData.UnitMonsterData;
		string[] root = GameResData.questData.rootId;

		GameResData.questBattleData = new GameResData.QuestBattleData[root.Length];
		GameResData.questMonsterDataList = new List<GameResData.QuestMonsterParam>();
		GameResData.enemyPosData = new List<GameResData.EnemyPositionData>();
		for (int i = 0; i < root.Length; i++)
		{
			GameResData.QuestBattleData data = new GameResData.QuestBattleData();
			GameResData.questBattleData[i] = data;
			int bid;
			if (battles == null || !int.TryParse(root[i], out bid) || !battles.ContainsKey(bid)) continue;
			m_quest_battle battle = battles[bid];
			data.bgId = battle.Bg;
			data.kind = battle.Kind;
			data.sortType = battle.SortType;
			data.gil = battle.Gil;
			for (int e = 0; e < data.element.Length && e < battle.Element.Length; e++)
			{
				data.element[e] = battle.Element[e];
			}
			// 0 は空きの枠
			for (int j = 0; j < battle.Monster.Length && j < GameResData.QuestBattleData.ENEMY_MAX; j++)
			{
				int monsterId = battle.Monster[j];
				if (monsterId <= 0 || monsters == null || !monsters.ContainsKey(monsterId)) continue;
				GameResData.QuestMonsterParam param = new GameResData.QuestMonsterParam();
				param.grapId = monsterId;
				param.maxHp = monsters[monsterId].HP;
				param.hp = param.maxHp;
				data.enemyId[j] = GameResData.questMonsterDataList.Count;
				GameResData.questMonsterDataList.Add(param);

				// 位置の表に無い番号は 1 番の位置
				GameResData.EnemyPositionData position = new GameResData.EnemyPositionData();
				Dictionary<int, m_battle_monster_position> positions = MasterData.BattleMonsterPositionData;
				int positionId = battle.Position[j];
				if (positions != null && !positions.ContainsKey(positionId)) positionId = 1;
				if (positions != null && positions.ContainsKey(positionId))
				{
					position.x = positions[positionId].PosX;
					position.y = positions[positionId].PosY;
				}
				data.positionId[j] = GameResData.enemyPosData.Count;
				GameResData.enemyPosData.Add(position);
			}
		}
	}
}
