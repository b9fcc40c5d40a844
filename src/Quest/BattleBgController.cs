/*
 * Holds the current battle's background number and a scroll countdown. It also keeps static
 * premium and crystal core flags, which are shared by every instance until they are reset.
 */
using UnityEngine;

/// <summary>
/// 戦闘の背景: バトルごとの背景番号、スクロール、プレミアム/クリスタルコアの特別背景
/// </summary>
public class BattleBgController : MonoBehaviour
{
	public const int SCROLL_FRAME = 30;

	private static bool s_isPremiumBg;
	private static bool s_isCrystalCore;
	private static int s_crystalCoreCount;
	private int mBgId = -1;
	private int mScrollFrame;
	private int mEffect;

	public int GetBgId(){ return mBgId; }
	public static bool IsPremiumBg(){ return s_isPremiumBg; }
	public static bool IsCrystalCore(){ return s_isCrystalCore; }

	// questOfs 番目のバトルの背景にする
	public void BgChange(int questOfs)
	{
		if (GameResData.questBattleData == null || questOfs < 0 || questOfs >= GameResData.questBattleData.Length) return;
		int bgId = GameResData.questBattleData[questOfs].bgId;
		// A change of background scrolls for 30 frames, except for the first background set while
		// mBgId is -1, which shows without scrolling.
		if (bgId != mBgId && mBgId != -1) mScrollFrame = SCROLL_FRAME;
		mBgId = bgId;
	}

	public void BgChangeFast(){ mScrollFrame = 0; }

	// 再開: そのバトルの背景とノクターン中の特別背景
	public void SetResumeBg(int questOfs, bool isNocturne)
	{
		// Clearing mBgId first makes the resumed background appear without a scroll.
		mBgId = -1;
		BgChange(questOfs);
		s_isPremiumBg = isNocturne;
	}

	// プレミアムスキルの特別背景
	public static void ChangeBgPremium(){ s_isPremiumBg = true; }
	public static void ReturnBgPremium(){ s_isPremiumBg = false; }
	public void BgChangePrem(){ s_isPremiumBg = true; }

	// クリスタルコア (残りターンは AbilityStateController が持つ)
	public static void InitCrystalCore(){ s_isCrystalCore = false; s_crystalCoreCount = 0; }
	/// <summary>
	/// The count rises on each start and is zeroed only by InitCrystalCore.
	/// </summary>
	public static void StartCrystalCore(){ s_isCrystalCore = true; s_crystalCoreCount++; }
	public static void EndCrystalCore(){ s_isCrystalCore = false; }
	public void SetCrystalCoreActive(bool isActive){ s_isCrystalCore = isActive; }

	// 次のバトルへのスクロール
	public void SetBgScroll(){ mScrollFrame = SCROLL_FRAME; }
	public bool IsBgScroll(){ return mScrollFrame > 0; }

	public void SetBgEffect(int num){ mEffect = num; }

	/// <summary>
	/// The countdown drops by one each Update, so IsBgScroll stays true for 30 rendered frames
	/// after a scroll starts.
	/// </summary>
	void Update(){ if (mScrollFrame > 0) mScrollFrame--; }
}
