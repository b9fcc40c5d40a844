/*
 * Holds one item definition in public fields: group, kind and type codes, icon and effect ids, a
 * take_back flag, stock and weights.
 */
using UnityEngine;

public class m_chocobo_item

{
	public int id;
	public string name;
	public int group_id;	/* アイテムグループ */
	public int kind;		/* アイテムの卡物理/魔法/幻獣/進行度UP/対応する相手が提供するスキルの種類 */
	public int type;	/* アイテム効果タイプ枝分かれ */
	public int item_id;
	public string icon_id;
	public string effect_id;
	public bool take_back;
	public int stock;
	public int weight;
	public int acc_weight;

}
