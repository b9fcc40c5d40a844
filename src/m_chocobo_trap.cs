/*
 * Holds a trap's id, name, kind code, count, turn, rate and num values, two arguments, and icon
 * and effect ids.
 */
using UnityEngine;

/**
 *ChocoboTrapItemデータ.
 */
public class m_chocobo_trap
{
	public int id;
	public string name;
	/* トラップ効果タイプ枝分かれ */
	public int kind;
	public int count;
	public int turn;
	public int rate;
	public int num;
	public int arg0;
	public int arg1;
	public string icon_id;
	public string effect_id;
};
