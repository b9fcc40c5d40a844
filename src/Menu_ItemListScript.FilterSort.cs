/// <summary>
/// The list's filter tabs, sort kinds and the per-catalog setting saved in UserData.Sort.
/// The filter tab index and the sort button index are cast straight to these enums, so the
/// order of the members is the order of the tabs and buttons.
/// </summary>
public partial class Menu_ItemListScript
{
	// 絞り込みタブ
	public enum FilterType
	{
		Memoria_Weapon = 0,		// 武器別
		Memoria_Job,			// ジョブ
		Memoria_Premium,		// プレミアム
		Memoria_JobSkill,		// ジョブスキル別
		Memoria_Other,			// その他
		Memoria_Max,
		Support_Premium,		// サポート: プレミアム
		Support_Other,			// サポート: その他
		Job_Weapon = 0,			// ジョブの武器
		Memoria_None = -1,
	}

	// ソート種別 (sort button order)
	public enum SortType
	{
		None = -1,
		Memoria_Favorite = 0,	// お気に入り
		Memoria_Lv,			// レベル
		Memoria_Register,	// 入手順
		Memoria_Id,			// 図鑑番号
		Memoria_Hp,			// HP
		Memoria_Str,		// 攻撃
		Memoria_Int,		// 魔力
		Memoria_Agi,		// 素早さ
		Memoria_Luk,		// 運
		Memoria_Grade,		// グレード
		Memoria_Party,		// パーティ
		Memoria_OverFusion,	// 限界突破
		Memoria_Blank3,		// 防御
		Memoria_Blank4,		// 会心率
		Memoria_Blank5,		// 回避率
		Item_Critical,		// 会心
		Item_Element,		// 属性
		Item_Charge,		// 攻撃回数
		Item_SlotPlus,		// 枠追加
		Item_LimitBreak,	// 限界突破ダメージ
		Item_Special,		// 専用
	}

	/// <summary>
	/// Filter and sort of one catalog category: the filter tab, the weapon and job skill chosen
	/// for those filters (-1 for any), the sort and whether it is reversed.
	/// </summary>
	[System.Serializable]
	public class FilterSortSet
	{
		public FilterType filter;
		public int weapon;
		public int jobskill;
		public SortType sort;
		public bool is_reverse;

		public FilterSortSet()
		{
			filter = FilterType.Memoria_Weapon;
			weapon = -1;
			jobskill = -1;
			sort = SortType.Memoria_Id;
			is_reverse = false;
		}

		public FilterSortSet(FilterType filter, int weapon, int jobskill, SortType sort, bool is_reverse)
		{
			this.filter = filter;
			this.weapon = weapon;
			this.jobskill = jobskill;
			this.sort = sort;
			this.is_reverse = is_reverse;
		}
	}
}
