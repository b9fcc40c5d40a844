/*
 * Holds one fusion recipe row: a cost, the result kind, id and parameter, and three material
 * lists. The constructor creates the material lists empty, so callers can read them without null
 * checks.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// m_recipe_fusion table row.
/// </summary>
public class m_recipe_fusion
{
	public m_recipe_fusion()
	{
		MatID = new List<int>();
		MatKind = new List<int>();
		MatParam = new List<int>();
	}

	public int Id { get; set; }
	public string Title { get; set; }
	public int Cost { get; set; }
	public int NonInitialize { get; set; }
	public int ResKind { get; set; }
	public int ResID { get; set; }
	public int ResParam { get; set; }
	public int NeedOF { get; set; }
	public List<int> MatID { get; set; }
	public List<int> MatKind { get; set; }
	public List<int> MatParam { get; set; }
}
