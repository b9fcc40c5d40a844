/*
 * Holds optional open dates, decimal rates, a boost end date and a group id as nullable values,
 * alongside integer rank bounds and info text. The constructor sets every nullable to null, both
 * ranks to 0 and Info to an empty string, so an unset rate reads as null rather than zero.
 */
using System;


/**
  EXCLUSIVEデータクラス
 */
public class m_exclusive
{
	public m_exclusive (){
		OpenStart = null;
		OpenEnd = null;
		Stamina = null;
		ItemDrop = null;
		Gil = null;
		Element = null;
		Exp = null;
		Ep = null;
		BoostedEnd = null;
		LowerRank = 0;
		UpperRank = 0;
		// Nullable<int> keeps null distinct from group 0; test HasValue before reading Value.
		GroupID = null;
		Info = string.Empty;
	}
	public Nullable<DateTime> OpenStart {get; set;}//オープン開始
	public Nullable<DateTime> OpenEnd {get; set;}// オープン期間終了
	public Nullable<decimal> Stamina {get; set;}// スタミナ消費倍率
	public Nullable<decimal> ItemDrop {get; set;}// アイテムドロップ率増加率
	public Nullable<decimal> Gil {get; set;}// 獲得Gil増加率
	public Nullable<decimal> Element {get; set;}// エレメント獲得量増加率
	public Nullable<decimal> Exp {get; set;}// 操作キャラ獲得経験値増加率
	public Nullable<decimal> Ep {get; set;}// 獲得EP増加率
	public Nullable<DateTime> BoostedEnd {get; set;}// 効果ブースト終了日時
	public int LowerRank {get; set;}// 対象ランク下限
	public int UpperRank {get; set;}// 対象ランク上限
	public Nullable<int> GroupID {get; set;}// グループID
	public string Info {get; set;}// インフォエリアテキスト
}
