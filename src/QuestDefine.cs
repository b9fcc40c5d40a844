using UnityEngine;

/// <summary>
/// Shared constants for the puzzle and battle start.
/// </summary>
public class QuestDefine : MonoBehaviour
{
	/// <summary>
	/// ピクロスのサイズ.
	/// </summary>
	public const int prsSize = 5;
	
	/// <summary>
	/// 残り線本数.
	/// </summary>
	public const int numLineMax = 2;
	
	/// <summary>
	/// 塗りチップ画像のサイズ.
	/// </summary>
	public const int nuriChipSize = 78;

	/// <summary>
	/// ファイジャ2マスのID.
	/// </summary>
	public const int c_FirajaId = 91;

	/// <summary>
	/// ブリザガ2マスのID.
	/// </summary>
	public const int c_BlizzagaId = 92;
	
	/// <summary>
	/// サンダー3マスのID.
	/// </summary>
	public const int c_ThunderId = 195;
	
	/// <summary>
	/// ホーリー3マスのID.
	/// </summary>
	public const int c_HolyId = 196;
	
	/// <summary>
	/// フレア4マスのID.
	/// </summary>
	public const int c_FlareId = 197;
	
	/// <summary>
	/// ファイア8マスのID.
	/// </summary>
	public const int c_RemFireId = 189;
	
	/// <summary>
	/// バイオ8マスのID.
	/// </summary>
	public const int c_RemBioId = 190;
	
	/// <summary>
	/// トルネド8マスのID.
	/// </summary>
	public const int c_RemTornadoId = 191;

	/// <summary>
	/// ケアル4マスのID.
	/// </summary>
	public const int c_RemCareId = 192;
	
	/// <summary>
	/// プロテス4マスのID.
	/// </summary>
	public const int c_RemProtestusId = 193;
	
	/// <summary>
	/// シェル4マスのID.
	/// </summary>
	public const int c_RemShellId = 194;		

	/// <summary>
	/// ウィザードブレスの Id.
	/// </summary>
	static public readonly int IID_WIZARDBREATH = 3391;	// ウィザードブレス.

	// バトル開始時に使用するスキル.
	public enum eBattleStartSkill
	{
		wait,
		HealSong,
		AreaAid,
		Suzaku,
		PsSummon,
		Violent, 	// 体力全快.
		PhantomSword,
		BlackRequiem,
		CanonLaser,
		DeschSupport,
		Nocturne,
		AidingShooting,
		DarkFate,
		BahamutShin,
		MasterSummon,
		ExtremeLight,
		MultiPsWait,		// マルチ時のPsの待機挙動.
		MultiJsStart,		// マルチ時のJSの挙動.
		First,
		Arithmetic,			// 加減算.
		Meikyo,				// 明鏡.
		Shelling,			// シェリング.
		HolyRay,			// ホーリーレイ.
		LightningStorm,		// ライトニングストーム.
		Slot,				// スロット.
		Preparation,		// 玉兎.
		BlueMagic,			// 青魔導士.
		FastBoost,			// FastBoost.
		End,
		max
		
		, Praise = 100		// 賞賛. FFPrsDefine.Skill.valueStartSkill を参考.
		, CatchOut			// 決め台詞.
	}
}
