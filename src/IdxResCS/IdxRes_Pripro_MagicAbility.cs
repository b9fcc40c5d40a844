/*
 * Plain record of a magic ability's id, name and target value.
 */
using UnityEngine;
namespace IdxResCS {

	//---------------------//
	public class IdxRes_Pripro_MagicAbility
	{
		public int id;						// ID
		public string name;					//               - 名前
		public int target;					//               - 対象
	}

}
