/*
 * Holds one puzzle's id, display id, title, size, menu position and reward amounts. The array and
 * DataRow constructors fill only the six columns that genInsertQuery writes, so Score and reward
 * properties keep default values unless assigned after construction.
 */
using System;
using System.Data;

public class m_pictlogica
{
	public m_pictlogica(){
	}
	/// <summary>
	/// Expects at least six entries in the order id, disp_id, title, size, pos_x, pos_y; a shorter
	/// array throws IndexOutOfRangeException.
	/// </summary>
	public m_pictlogica(string[] record) {
		Id = Convert.ToInt32(record[0]);
		DispId = Convert.ToInt32(record[1]);
		Title = Convert.ToString(record[2]);
		Size = Convert.ToInt32(record[3]);
		PosX = Convert.ToInt32(record[4]);
		PosY = Convert.ToInt32(record[5]);
	}
	public m_pictlogica(DataRow record) {
		Id = Convert.ToInt32(record["id"]);
		DispId = Convert.ToInt32(record["disp_id"]);
		Title = Convert.ToString(record["title"]);
		Size = Convert.ToInt32(record["size"]);
		PosX = Convert.ToInt32(record["pos_x"]);
		PosY = Convert.ToInt32(record["pos_y"]);
	}
    public int Id {get; set;}
    public int DispId {get; set;}
    public string Title {get; set;}
    public int Size {get; set;}
    public string Score {get; set;}
    public int ItemType  {get; set;}       //報酬アイテムタイプ
    public int ItemId  {get; set;}         //報酬アイテムID
    public int ItemNum  {get; set;}        //報酬アイテム数
    public int PosX  {get; set;}           //メニュー表示位置X
    public int PosY  {get; set;}           //メニュー表示位置Y
	public int PerfectItemNum  {get; set;}    //完全報酬アイテム数
	public int ElementId  {get; set;}      //報酬エレメントID
	public int ElementNum  {get; set;}     //報酬エレメント数
	public int PerfectElementNum {get; set;}    //完全報酬エレメント数
	public int GilNum  {get; set;}         //報酬ギル数
	public int PerfectGilNum {get; set;}        //完全報酬ギル数

 	public string genInsertQuery() {
 		// Single quotes in Title are doubled, e.g. It's becomes It''s, keeping it one SQL string
 		// literal; a null Title throws NullReferenceException.
 		return string.Format("INSERT INTO `m_pictlogica` ( `id`,`disp_id`,`title`,`size`,`pos_x`,`pos_y` ) VALUES ( '{0}', '{1}', '{2}', '{3}', '{4}', '{5}' )",
				Id , DispId , Title.Replace("'" , "''") , Size , PosX , PosY);
	}
}
