using UnityEngine;

/// <summary>
/// Time limits for the multiplayer phases.
/// </summary>
public class QuestMultiDefine : MonoBehaviour
{
	/// <summary>
	/// メモリア編成を終わるまでの時間.
	/// </summary>
	public const int c_MementoTime = 10;
	
	/// <summary>
	/// 塗る作業を終わるまでの時間.
	/// </summary>
	public const int c_PuzzleTime = 15;
	
	/// <summary>
	/// アビリティを発動する予約を行う時の時間.
	/// </summary>
	public const int c_AbilityTime = 30;
	
	/// <summary>
	/// プレミアムスキルを発動する予約を行う時の時間.
	/// </summary>
	public const int c_PremiumTime = 30;
}
