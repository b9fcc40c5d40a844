/*
 * Loads body and weapon materials straight from Resources for the debug list screens. The
 * character and monster entry points build a zero-padded path from the id and pass the body
 * material to DebugSetBodyMaterial, which puts it into every animation's SpriteStudio root.
 * Debug_ChangeWeapon swaps only the weapon material.
 */
using UnityEngine;

/// <summary>
/// デバッグ画面 (キャラ一覧・モンスター一覧・武器切り替え) 用の読み込み
/// </summary>
public partial class CharaMgr : MonoBehaviour {

	/// <summary>
	/// 一覧のキャラ: 職業 id の体のマテリアルを Resources から直接読む (武器・攻撃モーションは付けない)
	/// </summary>
	public void DebugInitCharacter(int id)
	{
		mId = id;
		// The id is padded to three digits, so id 7 loads "Character/BasicMaterial/job_007".
		Material mat = Resources.Load("Character/BasicMaterial/job_" + id.ToString("000")) as Material;
		DebugSetBodyMaterial(mat);
	}

	/// <summary>
	/// 一覧のモンスター: モンスター id の体のマテリアルを読む
	/// </summary>
	public void InitMonster(int id)
	{
		mId = id;
		Material mat = Resources.Load("Monster/BasicMaterial/Mon_" + id.ToString("000")) as Material;
		DebugSetBodyMaterial(mat);
	}

	/// <summary>
	/// 武器の見た目を種別 type の id 番に替える (攻撃・必殺モーションの武器部分)
	/// </summary>
	public void Debug_ChangeWeapon(int type, int id)
	{
		// The type is padded to two digits and the id to three, so type 3 and id 12 give
		// "job_Weapon_03_012".
		Material mat = Resources.Load("Character/WeaponMaterial/job_Weapon_" + type.ToString("00") + "_" + id.ToString("000")) as Material;
		if( mat == null )
		{
			Utility.Log("Weapon == NULL : " + type + "_" + id);
			return;
		}
		SetWeaponMaterial( mat );
		SetWeaponUpdate();
	}

	// 全アニメーションの体のマテリアルを差し替え、先頭だけ表示する
	private void DebugSetBodyMaterial(Material mat)
	{
		if( mat == null )
		{
			Utility.Log("BasicMaterial == NULL : " + mId);
			return;
		}
		mCharacterMaterial = mat;
		if( gobjAnimList == null || gobjAnimList.Length == 0 ) return;

		for( int i = 0; i < gobjAnimList.Length; i++ )
		{
			if( gobjAnimList[i] == null ) continue;
			// Each object is switched on first because GetComponentInChildren skips inactive
			// objects by default, then switched off again.
			gobjAnimList[i].SetActive(true);
			Script_SpriteStudio_Root ssRoot = gobjAnimList[i].GetComponentInChildren<Script_SpriteStudio_Root>();
			if( ssRoot != null ) ssRoot.TableMaterial[0] = mat;
			gobjAnimList[i].SetActive(false);
		}
		// Only the first animation is left visible.
		gobjAnimList[0].SetActive(true);
	}
}
