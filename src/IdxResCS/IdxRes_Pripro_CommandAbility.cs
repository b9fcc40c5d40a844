/*
 * Plain record of a command ability's id, name and target value.
 */
using UnityEngine;
namespace IdxResCS {

	//---------------------//
	public class IdxRes_Pripro_CommandAbility
	{
		public int id;						// ID
		public string name;					//               - 名前
		public int target;					//               - 対象
	}

}
