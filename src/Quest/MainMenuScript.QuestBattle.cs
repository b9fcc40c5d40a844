/*
 * Builds battle-time data from master tables before a quest starts. SetQuestBattleData turns the
 * server's route of battle ids into one QuestBattleData per step. It stores enemies and their
 * positions in two flat shared lists, and each battle refers to them by index. SetQuestPartyStatus
 * walks the five party slots and chooses a character and items for each. SetQuestMemberStatus then
 * sums base stats, weapon and ability bonuses, command abilities and skills into that slot's
 * CharaStatus, with addStatus and addAttribute as accumulators.
 */
using System;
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
		// When there is no route, any existing battle data is left untouched.
		if (GameResData.questData == null || GameResData.questData.rootId == null) return;
		if (Menu_PartyScript.IsExabattlia || Menu_PartyScript.IsChocoboDungeon) return;
		if (GameResData.questData.isExa || GameResData.questData.isChocoboDungeon) return;

		bool isEndless = Menu_PartyScript.IsEndless;
		// Endless quests read battles and monsters from their own tables; the position table is
		// shared by both kinds.
		Dictionary<int, m_quest_battle> battles = isEndless ? MasterData.QuestBattleEndlessData : MasterData.QuestBattleData;
		Dictionary<int, m_unit_monster> monsters = isEndless ? MasterData.UnitEndlessMonsterData : MasterData.UnitMonsterData;
		string[] root = GameResData.questData.rootId;

		// All three outputs are replaced, so the enemy and position indices restart at 0 on each
		// call.
		GameResData.questBattleData = new GameResData.QuestBattleData[root.Length];
		GameResData.questMonsterDataList = new List<GameResData.QuestMonsterParam>();
		GameResData.enemyPosData = new List<GameResData.EnemyPositionData>();
		for (int i = 0; i < root.Length; i++)
		{
			GameResData.QuestBattleData data = new GameResData.QuestBattleData();
			// The slot is filled before the lookup, so a non-numeric or unknown battle id still
			// leaves a default entry at that step.
			GameResData.questBattleData[i] = data;
			int bid;
			if (battles == null || !int.TryParse(root[i], out bid) || !battles.ContainsKey(bid)) continue;
			m_quest_battle battle = battles[bid];
			data.bgId = battle.Bg;
			data.kind = battle.Kind;
			data.sortType = battle.SortType;
			data.gil = battle.Gil;
			// Copies only as many elements as both arrays hold.
			for (int e = 0; e < data.element.Length && e < battle.Element.Length; e++)
			{
				data.element[e] = battle.Element[e];
			}
			// 0 は空きの枠
			for (int j = 0; j < battle.Monster.Length && j < GameResData.QuestBattleData.ENEMY_MAX; j++)
			{
				int monsterId = battle.Monster[j];
				// Unknown monster ids are skipped as well, leaving that enemyId slot at its
				// default.
				if (monsterId <= 0 || monsters == null || !monsters.ContainsKey(monsterId)) continue;
				GameResData.QuestMonsterParam param = new GameResData.QuestMonsterParam();
				param.grapId = monsterId;
				param.maxHp = monsters[monsterId].HP;
				param.hp = param.maxHp;
				// Indices run across the whole route: if battle 0 adds three enemies (0, 1, 2),
				// the first enemy of battle 1 gets 3.
				data.enemyId[j] = GameResData.questMonsterDataList.Count;
				GameResData.questMonsterDataList.Add(param);

				// 位置の表に無い番号は 1 番の位置
				GameResData.EnemyPositionData position = new GameResData.EnemyPositionData();
				Dictionary<int, m_battle_monster_position> positions = MasterData.BattleMonsterPositionData;
				int positionId = battle.Position[j];
				if (positions != null && !positions.ContainsKey(positionId)) positionId = 1;
				// Without a position table the position keeps its default coordinates but is still
				// added, so positionId and enemyId stay in step.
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
	/// <summary>
	/// パーティ (0-3) とゲスト (4) の戦闘ステータス: メモリアの値に、スロット 0 の武器 (無ければ
	/// デフォルト武器) とスロット 1-4 の武器・アビリティを足し、コマンドアビリティ、リーダー・ジョブ・
	/// プレミアムスキルを付ける (チョコボダンジョンの ChocoboCommon.chocoboStatusUpdate と同じ表から)
	/// </summary>
	public static void SetQuestPartyStatus()
	{
		if (Menu_PartyScript.IsChocoboDungeon) return;
		// All slots share one command list, which lets identical command abilities be merged
		// across the party.
		GameResData.abilityDataList = new List<GameResData.CommandAbilityData>();
		QuestResData.equipAbilityNum = 0;
		for (int i = 0; i < GameResData.PLAYER_MAX; i++)
		{
			u_character chara = null;
			List<u_item> items = new List<u_item>();
			// A fixed party (IsYakata with UseFixParty) overrides every slot, guest slot 4
			// included; an empty fixed slot gives no character.
			if (Menu_PartyScript.IsYakata && Menu_PartyScript.UseFixParty)
			{
				// 館の固定パーティ: 各枠に館のメモリアとその装備
				if (Menu_PartyScript.FixParty[i] != null) { chara = Menu_PartyScript.FixParty[i].MemoriaData; items.AddRange(Menu_PartyScript.FixParty[i].Equip); }
			}
			else if (i == 4)
			{
				chara = Menu_GuestSelectScript.GuestCharacterData;
				if (Menu_GuestSelectScript.GuestItem != null) items.AddRange(Menu_GuestSelectScript.GuestItem);
			}
			else if (GameResData.player[i].enable)
			{
				chara = MenuCommon.UserUnit.PossData[GameResData.player[i].id];
				// Requests slots 0-4 for that character; SetQuestMemberStatus drops any null
				// results.
				for (int slot = 0; slot < 5; slot++) items.Add(MenuCommon.UserItem.getItemData(chara.Id, slot));
			}
			// A disabled slot arrives here with a null character and is marked disabled.
			SetQuestMemberStatus(GameResData.player[i], chara, items);
			CharacterLoader.LoadRequestAll(i);
		}
		// リーダースキル有効化
		LeaderSkill.CheckSkillAwake(false);
	}

	static void SetQuestMemberStatus(GameResData.CharaStatus st, u_character chara, List<u_item> items)
	{
		st.enable = chara != null;
		st.leaderSkillData.isActive = false;
		if (chara == null)
		{
			st.jobId = -1;
			st.premiumData.Initialize();
			st.leaderSkillData.id = 0;
			st.leaderSkillData.lv = 0;
			return;
		}
		// Items are placed by their own EquipSlot, not by list order. Out-of-range slots are
		// ignored, and a later item for the same slot replaces an earlier one.
		u_item[] slot = new u_item[5];
		foreach (u_item item in items)
		{
			if (item != null && item.EquipSlot >= 0 && item.EquipSlot < 5) slot[item.EquipSlot] = item;
		}
		m_unit_character unit = chara.getUnitData();
		// 表に無いメモリア・装備は計算しない (マスタ未取得)
		if (unit == null) return;
		st.id = chara.Id;
		st.cid = chara.Cid;
		st.masterId = chara.getMasterID();
		st.jobId = chara.getGid();
		st.lv = chara.Lv;
		st.hp = chara.getStatus(u_character.Status.HP, u_character.GetArea.ALL);
		st.strength = chara.getStatus(u_character.Status.STR, u_character.GetArea.ALL);
		st.agility = chara.getStatus(u_character.Status.AGI, u_character.GetArea.ALL);
		st.intelligence = chara.getStatus(u_character.Status.INT, u_character.GetArea.ALL);
		st.luck = chara.getStatus(u_character.Status.LUK, u_character.GetArea.ALL);
		st.def = chara.getStatus(u_character.Status.DEF, u_character.GetArea.ALL);
		st.mdef = chara.getStatus(u_character.Status.MDEF, u_character.GetArea.ALL);
		// baseStr and baseInt are the raw stat plus only the over-fusion and plus-fusion parts.
		st.baseStr = chara.Str + chara.getStatus(u_character.Status.STR, u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION);
		st.baseInt = chara.Int + chara.getStatus(u_character.Status.INT, u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION);
		st.ofNum = chara.OverFusionNum;
		st.strMul = unit.StrMul;
		st.intMul = unit.IntMul;
		st.intAttackMul = unit.IntAttackMul;
		st.intRecoveryMul = unit.IntRecoveryMul;
		st.intSummonMul = unit.IntSummonMul;
		st.gradeAttack = (int)unit.GradeAttack;
		st.gradeRec = (int)unit.GradeRecovery;
		st.gradeSummon = (int)unit.GradeSummon;
		st.stateGrapType = unit.StateType;
		st.AttributeInit();
		st.attackAddition = new List<int>();
		st.critical = 0;
		st.avoid = 0;

		// 武器 (スロット 0、無ければデフォルト武器) とスロット 1-4
		u_item weapon = slot[0] ?? new u_item(2, unit.DefWeapon, 1, "0");
		m_unit_weapon weaponData = weapon.getEquipData() as m_unit_weapon ?? new m_unit_weapon();
		GameResData.CharaEquipData equip = new GameResData.CharaEquipData();
		equip.id = weaponData.Id;
		equip.grpId = weaponData.Gid;
		// Uses integer division: weapon id 12034 gives kind 12.
		equip.kind = weaponData.Id / 1000;
		equip.hp = weapon.Hp;
		equip.strength = weapon.Str;
		equip.intelligence = weapon.Int;
		equip.agility = weapon.Agi;
		equip.luck = weapon.Luk;
		equip.attributeType = weaponData.AttributeType;
		equip.attributeParam = weaponData.AttributeParam;
		equip.attrFly = weaponData.AttrFly;
		st.equipMainWeapon = equip;
		st.damageType = (Define.eDamageType)weaponData.DamageType;
		st.critical += weaponData.Critical;
		st.avoid += weaponData.Avoid;
		if (weaponData.LimitBreak != null)
		{
			st.physicalLimit = weaponData.LimitBreak.Physic;
			st.magicLimit = weaponData.LimitBreak.Magic;
		}
		float defRate = 0f;
		float mdefRate = 0f;
		for (int j = 0; j < 5; j++)
		{
			// Slot 0 is the weapon and has no ability entry; slots 1-4 always get a fresh entry,
			// even when they are empty.
			GameResData.CharaAbilityData abi = j > 0 ? new GameResData.CharaAbilityData() : null;
			if (j > 0) st.abilityData[j - 1] = abi;
			u_item item = j == 0 ? weapon : slot[j];
			if (item == null) continue;
			if (item.getEquipData() == null) continue;
			// A weapon in any slot adds its stats and attributes, but only slot 0's attribute
			// array is stored on the main weapon.
			if (item.Kind == (int)MasterData.SlotItemKind.Weapon)
			{
				m_unit_weapon w = (m_unit_weapon)item.getEquipData();
				addStatus(st, item.Hp, item.Str, item.Agi, item.Int, item.Luk, item.Def, item.Mdef);
				int[] attr = { w.Attr1, w.Attr2, w.Attr3, w.Attr4, w.Attr5, w.Attr6, w.Attr7, w.Attr8 };
				if (j == 0) equip.attr = attr;
				addAttribute(st, attr, w.AttrFly);
				if (abi != null) abi.isEquip = true;
			}
			else if (item.Kind == (int)MasterData.SlotItemKind.Ability && abi != null)
			{
				m_unit_ability a = (m_unit_ability)item.getEquipData();
				// Each stat is a flat value plus a percentage of the character's own value: Str
				// 200 with Str 10 and StrRate 5 adds 10 + 10 = 20.
				addStatus(st, a.Hp + chara.Hp * a.HpRate / 100f, a.Str + chara.Str * a.StrRate / 100f, a.Agi + chara.Agi * a.AgiRate / 100f,
						  a.Int + chara.Int * a.IntRate / 100f, a.Luk + chara.Luk * a.LukRate / 100f, a.Def, a.Mdef);
				// Defence percentages add up as fractions (10 and 5 give 0.15). They are applied
				// once after all slots and all flat bonuses, so 400 defence becomes 460.
				defRate += a.DefRate / 100f;
				mdefRate += a.MdefRate / 100f;
				st.critical += a.Critical;
				st.avoid += a.Avoid;
				QuestResData.equipAbilityNum++;
				abi.isEquip = true;
				abi.masterId = a.Id;
				// 攻撃回数のあるものだけがコマンド (同じアビリティ・回数はパーティで 1 つ)
				int invocCount = MenuCommon.CalcInvocCount(a.Id, item.Lv);
				if (invocCount > 0)
				{
					// Commands merge only when both the master id and the invocation count match;
					// the same ability at levels with different counts gives separate commands.
					GameResData.CommandAbilityData command = GameResData.abilityDataList.Find(c => c.masterId == a.Id && c.invocCount == invocCount);
					if (command == null)
					{
						command = new GameResData.CommandAbilityData();
						command.Import(a);
						command.invocCount = invocCount;
						GameResData.abilityDataList.Add(command);
					}
					abi.isSet = true;
					abi.type = command.type;
					abi.data = command.Clone();
				}
				else
				{
					addAttribute(st, new[] { a.Attr1, a.Attr2, a.Attr3, a.Attr4, a.Attr5, a.Attr6, a.Attr7, a.Attr8 }, a.AttrFly);
					// AttrFly counts twice here: into flyBonus through addAttribute, and into
					// flyAccesory.
					st.flyAccesory += a.AttrFly;
				}
				abi.invocSet = abi.data.invocCount;
				abi.invocBase = abi.data.invocCount;
			}
		}
		st.def += st.def * defRate;
		st.mdef += st.mdef * mdefRate;
		// HP is kept at 1 or more before it becomes maxHp, and atk is derived from the summed
		// strength.
		st.hp = Math.Max(st.hp, 1);
		st.atk = st.strength * st.strMul;
		st.maxHp = st.hp;

		m_unit_leader_skill leader = chara.getUnitLeaderSkill();
		st.leaderSkillData.id = leader != null ? leader.Id : 0;
		st.leaderSkillData.lv = leader != null ? leader.SkillLv : 0;

		// ジョブスキル
		bool isChanged;
		// The job skill is chosen from the equipped slot items.
		m_unit_job_skill jobSkill = chara.getUnitJobSkill(new List<u_item>(slot), out isChanged);
		// Without a job skill, every field is set to none, 0 or an empty string.
		st.skillData.id = jobSkill != null ? (Define.eSkill)jobSkill.SkillKind : Define.eSkill.none;
		st.skillData.listId = jobSkill != null ? jobSkill.Id : 0;
		st.skillData.lv = jobSkill != null ? jobSkill.SkillLv : 0;
		st.skillData.name = jobSkill != null ? jobSkill.Name : string.Empty;
		st.skillData.param0 = jobSkill != null ? jobSkill.Param0 : 0;
		st.skillData.param1 = jobSkill != null ? jobSkill.Param1 : 0;
		st.skillData.param2 = jobSkill != null ? jobSkill.Param2 : 0;
		st.skillData.param3 = jobSkill != null ? jobSkill.Param3 : 0;
		st.skillData.param4 = jobSkill != null ? jobSkill.Param4 : 0;
		st.skillData.param5 = jobSkill != null ? jobSkill.Param5 : 0;
		st.skillData.param6 = jobSkill != null ? jobSkill.Param6 : 0;
		st.skillData.limitBreak = jobSkill != null ? jobSkill.LimitBreak : 0;

		// The slot index is found by searching GameResData.player for this status.
		SetPremiumSkill(chara, Array.IndexOf(GameResData.player, st));
	}

	/// <summary>
	/// Adds the given amounts onto the running totals; callers pass floats, so percentage parts are
	/// not rounded here.
	/// </summary>
	static void addStatus(GameResData.CharaStatus st, float hp, float str, float agi, float inte, float luk, float def, float mdef)
	{
		st.hp += hp;
		st.strength += str;
		st.agility += agi;
		st.intelligence += inte;
		st.luck += luk;
		st.def += def;
		st.mdef += mdef;
	}

	/// <summary>
	/// Adds each attribute value to the matching atkAttribute element, and the fly value to
	/// flyBonus.
	/// </summary>
	static void addAttribute(GameResData.CharaStatus st, int[] attr, int fly)
	{
		for (int k = 0; k < attr.Length; k++) st.atkAttribute[k] += attr[k];
		st.flyBonus += fly;
	}
}
