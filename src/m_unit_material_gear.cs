using System;

/// <summary>
/// m_unit_material_gear table row.
/// </summary>
public class m_unit_material_gear
{
	public m_unit_material_gear()
	{
		Element = new int[8];
	}


	// Slots are a 3x3 grid, row by row (slot i: row i / 3, column i % 3).
	/// <summary>Per slot: the other slots of its row.</summary>
	public static readonly int[][] SupportTarget_Row = {
		new int[] { 1, 2 }, new int[] { 0, 2 }, new int[] { 0, 1 },
		new int[] { 4, 5 }, new int[] { 3, 5 }, new int[] { 3, 4 },
		new int[] { 7, 8 }, new int[] { 6, 8 }, new int[] { 6, 7 },
	};
	/// <summary>Per slot: the other slots of its column.</summary>
	public static readonly int[][] SupportTarget_Col = {
		new int[] { 3, 6 }, new int[] { 4, 7 }, new int[] { 5, 8 },
		new int[] { 0, 6 }, new int[] { 1, 7 }, new int[] { 2, 8 },
		new int[] { 0, 3 }, new int[] { 1, 4 }, new int[] { 2, 5 },
	};
	/// <summary>Per slot: the slots next to it (up, down, left, right).</summary>
	public static readonly int[][] SupportTarget_Ad = {
		new int[] { 1, 3 }, new int[] { 0, 2, 4 }, new int[] { 1, 5 },
		new int[] { 0, 4, 6 }, new int[] { 1, 3, 5, 7 }, new int[] { 2, 4, 8 },
		new int[] { 3, 7 }, new int[] { 4, 6, 8 }, new int[] { 5, 7 },
	};

	public int MaterialId { get; set; }
	public int SetCost { get; set; }
	public int RemoveCost { get; set; }

	// 属性 (8 elements) and flying
	public int[] Element { get; set; }
	public int Fly { get; set; }

	// ステータス
	public int Hp { get; set; }
	public int Str { get; set; }
	public int Int { get; set; }
	public int Agi { get; set; }
	public int Luk { get; set; }
	public int Def { get; set; }
	public int Mdef { get; set; }
	public int Cri { get; set; }
	public int Avoid { get; set; }

	// ブースト (percent raised on the row, column and adjacent slots)
	public int RowUp { get; set; }
	public int ColUp { get; set; }
	public int AdUp { get; set; }

	public bool hasElement()
	{
		if (Fly != 0)
		{
			return true;
		}
		foreach (int e in Element)
		{
			if (e != 0)
			{
				return true;
			}
		}
		return false;
	}

	public bool hasStatus()
	{
		return Hp != 0 || Str != 0 || Int != 0 || Agi != 0 || Luk != 0 || Def != 0 || Mdef != 0 || Cri != 0 || Avoid != 0;
	}

	public bool hasSupport()
	{
		return RowUp != 0 || ColUp != 0 || AdUp != 0;
	}

	public InsertQuery genInsertQuery_Base()
	{
		return new InsertQuery("m_unit_material_gear", "`id`,`set_cost`,`remove_cost`", MaterialId, SetCost, RemoveCost);
	}

	public InsertQuery genInsertQuery_Element()
	{
		return new InsertQuery("m_unit_material_gear_element", "`id`,`attr1`,`attr2`,`attr3`,`attr4`,`attr5`,`attr6`,`attr7`,`attr8`,`attr_fly`",
			MaterialId, Element[0], Element[1], Element[2], Element[3], Element[4], Element[5], Element[6], Element[7], Fly);
	}

	public InsertQuery genInsertQuery_Status()
	{
		return new InsertQuery("m_unit_material_gear_status", "`id`,`hp`,`str`,`inte`,`agi`,`luk`,`def`,`mdef`,`critical`,`avoid`",
			MaterialId, Hp, Str, Int, Agi, Luk, Def, Mdef, Cri, Avoid);
	}

	public InsertQuery genInsertQuery_Support()
	{
		return new InsertQuery("m_unit_material_gear_support", "`id`,`row_up`,`col_up`,`ad_up`", MaterialId, RowUp, ColUp, AdUp);
	}
}
