using UnityEngine;

/// <summary>
/// 演出の定義 (行動に付くイベント番号)
/// </summary>
public class Effect : MonoBehaviour
{
	// ActionArg.eventId のうち演出用のもの (キャラのイベント番号とは重ならない)
	public enum eEffectEventId
	{
		countCut = 1000,	// ターン数の短縮演出
	}
}
