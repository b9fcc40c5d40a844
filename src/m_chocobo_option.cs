/*
 * Holds an option's id, name, Type code, eP and Limit values, two generic parameters, info text,
 * and sale eP and limit.
 */
using UnityEngine;


public class m_chocobo_option 
{
	public int Id { get; set; }
	public string Name { get; set; }
	/* 報酬:1モンスター強化, 2Ep強化 */
	public int Type { get; set; }
	public int eP { get; set; }
	public int Limit { get; set; }
	public int Param1 { get; set; }
	public int Param2 { get; set; }
	public string Info { get; set; }
	public int SaleeP { get; set; }
	public int SaleLimit { get; set; }
}
