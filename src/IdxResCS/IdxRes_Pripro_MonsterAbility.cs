/*
 * Holds one monster-ability record. The int-backed eID enum names ten entries, Data000 to Data009,
 * and Max equals that count of ten, so (int)eID.Max can size a table. Each instance carries one
 * entry's effect, target and text fields as plain values.
 */
using UnityEngine;
namespace IdxResCS {

	//---------------------//
	public class IdxRes_Pripro_MonsterAbility
	{
		//-----------
		public enum eID : int {
			Data000,	//  0
Data001,	//  1
Data002,	//  2
Data003,	//  3
Data004,	//  4
Data005,	//  5
Data006,	//  6
Data007,	//  7
Data008,	//  8
Data009,	//  9


			// 種類数
			Max			// = 10
		};
		
		public int id;						// ID
		public string name;					//               - 特性名
		public string subName;				//               - 敵表示名
		public int effectType;				//               - 効果種別
		public float effectValue;				//               - 効果量
		public int effectTime;				//               - 効果時間
		public float effectValue2;				//               - 効果量2
		public int effectRate;				//               - 効果確率
		public int target;					//               - 対象
		public int invocCount;				//               - 召喚数
		public string info;					//               - 特性説明

		
	}

}
