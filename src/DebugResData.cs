using UnityEngine;

/// <summary>
/// デバッグ画面の共有データ: アビリティ一覧 (DebugAC) と武器表 (DebugCC)
/// </summary>
public class DebugResData
{
	// アビリティ一覧の 1 件 (id -1 は空き)
	public class AbilityData
	{
		public int id = -1;
		public string name = string.Empty;
	}

	// 武器種別 1 つ分: 種別名、見つかった武器数、武器名 (番号順)
	public class WeaponData
	{
		public const int c_nameMax = 100;

		public string typeName = string.Empty;
		public int num;
		public string[] name = new string[c_nameMax];
	}

	public static AbilityData[] abilityData;
	public static int abilityNum;

	public static WeaponData[] weaponData;
}
