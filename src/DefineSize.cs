using UnityEngine;

/// <summary>
/// Shared sizes. The menu quest background is scaled per background (values guessed: the
/// 640x960 menu screen, and the taller 720x1136 frame for the dungeon entrance).
/// </summary>
public class DefineSize
{
	public static readonly Vector3 MenuEffectBGSize_Normal = new Vector3(640f, 960f, 1f);
	public static readonly Vector3 MenuEffectBGSize_Dungeon = new Vector3(720f, 1136f, 1f);
}
