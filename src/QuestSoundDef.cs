/*
 * Collects the BGM and sound-effect asset names used by quest and battle screens as compile-time
 * string constants, so callers refer to a named constant instead of a raw asset id. Several
 * constants share one asset name, for example SE_QUESTION_CLEAR and SE_NEXT_QUESTION, or
 * SE_LINE_COMPLETE, SE_LEVEL_UP and SE_RANK_UP, and changing one constant leaves the others
 * pointing at the old sound.
 */
using UnityEngine;

public class QuestSoundDef : MonoBehaviour
{
		public const string BGM_BREAK = "plusp_bgm023";
		public const string SE_OK = "se1001";
		public const string SE_CANCEL = "se1002";
		public const string SE_BATTLE_START = "se1034";
		public const string SE_MEMENT_CHANGE = "se1005";
		public const string SE_MEMENT_SET = "se1006";
		public const string SE_PAINT = "se1007";
		public const string SE_BATSU = "se1008";
		public const string SE_LINE_COMPLETE = "se1009";
		public const string SE_ABILITY_CHARGE = "se1010";
		public const string SE_QUESTION_CLEAR = "se1011";
		public const string SE_NEXT_QUESTION = "se1011";
		public const string SE_BREAK = "se1012";
		public const string SE_BREAK_PAINT1 = "se1013";
		public const string SE_BREAK_PAINT2 = "se1014";
		public const string SE_BREAK_PAINT3 = "se1015";
		public const string SE_BREAK_PAINT4 = "se1016";
		public const string SE_BREAK_PAINT5 = "se1017";
		public const string SE_BREAK_PAINT6 = "se1018";
		public const string SE_BREAK_PAINT7 = "se1019";
		public const string SE_LEVEL_UP = "se1009";
		public const string SE_RANK_UP = "se1009";
		public const string SE_ENEMY_DEAD = "se1035";
		public const string SE_BOSS_DEAD = "se1036";
		public const string SE_BOSS_BATTLE = "se1039";
		/// <summary>
		/// SE_BOSS_BATTLE and SE_EXA_FEVER use the same asset name; the same is true of SE_ITEM_GET
		/// and SE_LEADER_SKILL_SET, and of SE_OK and SE_HISSATSU_OK.
		/// </summary>
		public const string SE_EXA_FEVER = "se1039";
		public const string SE_PAGE_SEND = "se1038";
		public const string SE_QUEST_CLEAR = "se1040";
		public const string SE_ITEM_GET = "se1004";
		public const string SE_ARITHMETIC = "se1025";
		public const string SE_LEADER_SKILL_SET = "se1004";
		public const string SE_PREMIUM_CUTIN = "se2147";
		public const string SE_HISSATSU_INPUT = "se1020";
		public const string SE_HISSATSU_OK = "se1001";
}
