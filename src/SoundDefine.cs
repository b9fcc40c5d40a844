using UnityEngine;

/// <summary>
/// サウンドバンクで使用するマクロやenum定義を管理する
/// </summary>
public class SoundDefine : MonoBehaviour
{
	/// <summary>
	/// BGM一覧のenum
	/// </summary>
	public enum eSoundId
	{
		/// <summary>
		/// Each value's ordinal lines up with the same position in eSoundAkb. max (3) equals that
		/// array's length and is not a track.
		/// </summary>
		battle,				/**< 戦闘 */
		dungeon,			/**< ダンジョン */
		fanfare,			/**< ファンファーレ */
		max,
	}

	/// <summary>
	/// A new track needs an entry here and in eSoundId at the same position.
	/// </summary>
	public static string [] eSoundAkb =
	{
		"FF5Bat1.android.akb",				/* 戦闘 */
		"FF5Dungeon.android.akb",			/* ダンジョン */
		"FF5Fanfare.android.akb"			/* ファンファーレ */
	} ;
}
