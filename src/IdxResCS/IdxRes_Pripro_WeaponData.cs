using UnityEngine;
namespace IdxResCS {

	//---------------------//
	// 組 = 武器種別, 行 = その種別の武器 (番号順)
	public class IdxRes_Pripro_WeaponData
	{
		public string type;					// 種別名
		public string name;					//               - 武器名
	}

}
