using UnityEngine;

/// <summary>
/// デバッグ画面 (アビリティ確認・キャラ確認) 用の操作
/// </summary>
public partial class PlayerChara : MonoBehaviour {

	/// <summary>
	/// 表示するキャラ (職業 id) を替え、その見た目を読み込み直す
	/// </summary>
	public void SetUnitType(int id)
	{
		GameResData.player[mId].jobId = id;
		CharacterLoader.LoadRequestAll(mId);
	}

	/// <summary>
	/// 今の位置を基準位置にする (デバッグ画面で配置を動かした後)
	/// </summary>
	public void UpdateBasePosition()
	{
		mBasePosition = transform.localPosition;
	}

	/// <summary>
	/// 枠 0 のアビリティを再生する
	/// </summary>
	public void DebugSetCommandAbility()
	{
		SetCommandAbility();
	}

	/// <summary>
	/// 通常攻撃エフェクト名を今の武器 (種別・番号) のものにする (エフェクトは読み込み済みのとき)
	/// </summary>
	public void Debug_JoinBasicEffectName()
	{
		int weaponType = GameResData.player[mId].weaponType;
		int weaponId = GameResData.player[mId].weaponId;
		// 種別 5・番号 3 は "WeaponEffect_05_003"
		mStrBasicEffect = "WeaponEffect_" + weaponType.ToString("00") + "_" + weaponId.ToString("000");
	}
}
