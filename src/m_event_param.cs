/*
 * Holds decimal multipliers for normal and scenario quests and for fusion and alchemy, plus
 * optional end dates and display text lists. The constructor gives every property a starting
 * value, so a fresh instance can be read without null checks except for the two dates.
 */
using System.Collections.Generic;
using System;

/*
 * EventParamデータ
 */
public class m_event_param {
	/// <summary>
	/// Every decimal starts at 1.0M, the identity for multiplication, rather than the default 0.
	/// </summary>
	public m_event_param(){
		NormalQuestStamina = 1.0M;
		NormalItemDrop = 1.0M;
		NormalQuestGil = 1.0M;
		NormalQuestElement = 1.0M;
		NormalQuestExp = 1.0M;
		NormalQuestEp = 1.0M;
		SpecialQuestStamina = 1.0M;
		SpecialItemDrop = 1.0M;
		SpecialQuestGil = 1.0M;
		SpecialQuestElement = 1.0M;
		SpecialQuestExp = 1.0M;
		SpecialQuestEp = 1.0M;
		FusionExp = 1.0M;
		AlchemyExp = 1.0M;

		FusionExcellent = 1.0M;
		AlchemyExcellent = 1.0M;

		// Left null until assigned; readers must test HasValue, since reading Value on null throws
		// InvalidOperationException.
		FusionLimitedEnd = null;
		AlchemyLimitedEnd = null;
		// Lists start empty rather than null, so Add and foreach work on a fresh instance.
		FusionText = new List<string>();
		AlchemyText = new List<string>();
	}
	/* 通常クエスト消費スタミナ倍率 */
	public decimal NormalQuestStamina {get; set;}

	/* 通常クエストアイテムドロップ率倍率 */
	public decimal NormalItemDrop {get; set;}

	/* 通常クエスト獲得ギル倍率 */
	public decimal NormalQuestGil {get; set;}

	/* 通常クエスト獲得エレメント倍率 */
	public decimal NormalQuestElement {get; set;}

	/* 通常クエスト獲得経験値倍率 */
	public decimal NormalQuestExp {get; set;}

	/* 通常クエストクリア獲得EP */
	public decimal NormalQuestEp {get; set;}

	/* シナリオクエスト消費スタミナ倍率 */
	public decimal SpecialQuestStamina {get; set;}

	/* シナリオクエストアイテムドロップ率倍率 */
	public decimal SpecialItemDrop {get; set;}

	/* シナリオクエスト獲得ギル倍率 */
	public decimal SpecialQuestGil {get; set;}

	/* シナリオクエスト獲得エレメント倍率 */
	public decimal SpecialQuestElement {get; set;}

	/* シナリオクエスト獲得経験値倍率 */
	public decimal SpecialQuestExp {get; set;}

	/* シナリオクエストクリア獲得EP */
	public decimal SpecialQuestEp {get; set;}

	/* 特別合成時の合成経験値UPイベント倍率（表示用) */
	public decimal FusionExp {get; set;}

	/* 特別合成時の合成経験値UPイベント倍率（表示用) */
	public decimal AlchemyExp {get; set;}

	/* クラフト確率UP（表示用) */
	public decimal FusionExcellent {get; set;}

	/* クラフト確率UP（表示用) */
	public decimal AlchemyExcellent {get; set;}

	/* クラフトオプションの制限解除終了日（表示用） */
	public Nullable<DateTime> FusionLimitedEnd {get; set;}

	/* クラフトオプションの制限解除終了日（表示用） */
	public Nullable<DateTime> AlchemyLimitedEnd {get; set;}

	/* 特別合成オプションテキスト（表示用） */
	public List<string> FusionText {get; set;}

	/* 特別合成オプションテキスト（表示用） */
	public List<string> AlchemyText {get; set;}
}
