/*
 * Plain record of a summon ability's id, name, display name and target value.
 */
using UnityEngine;
namespace IdxResCS {

	//---------------------//
	public class IdxRes_Pripro_SummonAbility
	{
		public int id;						// ID
		public string name;					//               - 名前
		public string subName;				//               - 表示名
		public int target;					//               - 対象
	}

}
