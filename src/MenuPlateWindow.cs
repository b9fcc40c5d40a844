/*
 * Shows a character-acquisition window. Initialize fills the labels, the simple job sprite, the
 * weapon icon and the grade icon, starts loading the illustration and disables OK; SetStart,
 * called directly or via InitializeTest, arms Update. Update swaps in the full illustration once
 * AssetLoader reports loading done, falling back to the simple sprite. It then runs a timer in
 * which the get effect plays after 0.5 s and OK becomes enabled after 1.5 s. OnOk and
 * pushConfirmButton step through the MenuCommon.addPlateBonus entries in gobjItemGetWindow and,
 * when none are left, activate gobjMessageObj and send it OnOk.
 */
using System;
using UnityEngine;

public class MenuPlateWindow : MonoBehaviour {

	public GameObject gobjMessageObj;

	public GameObject gobjBgCharaBase; 
	public UISprite sprCharacter;
	public GameObject sprCharaIllust;
	public GameObject sprStandardIllust; 
	public GameObject gobjCharaAnim;

	public UISprite sprBg; 
	public UISprite textRarity;
	public UILabel textCharaName;
	public UILabel textCharaId;
	public UILabel textLv;

	public UILabel textParamHp;
	public UILabel textParamStr;
	public UILabel textParamInt;
	public UILabel textParamAgi;
	public UILabel textParamLuk;

	public UISprite sprWeapon;
	public UISprite sprWeaponFrame;
	public AutoScaleLabel textWeaponName;

	public GameObject gobjGetEffect;
	public GameObject gobjOkBtn;
	public GameObject gobjNewEffect; 

	//アイテム取得まわり
	public GameObject gobjItemGetWindow;

	bool mIsInitialize = false;
	int mEffectStat = 0;
	float mWaitCnt = 0;

	int mGrpId; 
	int mBonusCnt;
	bool mOnOk = false;

    public void Initialize(int weaponId, u_character get_char_data)
	{

		gameObject.transform.localPosition = new Vector3(0, 0, -350);

		//立ち絵（簡易）
		mGrpId = PictResData.mondaiData.grpId;
		// Pads the id to three digits, so 7 becomes "Menu_Job_007_0".
		string jobSprite = "Menu_Job_" + mGrpId.ToString ("000") + "_0";

		// 簡易立ち絵をGameObjectにセット
		sprCharacter.atlas = AssetLoader.GetCharaAtlas ();
		sprCharacter.spriteName = jobSprite; 

		AssetLoader.LoadIllust ( get_char_data.getMasterID ());

		//レアリティ背景
		sprCharaIllust.SetActive(false);
		sprStandardIllust.SetActive(false);
		// plateColor is 0-based against the sprite names, so 0 selects "Menu_BG_1".
		sprBg.spriteName = "Menu_BG_" + (PictResData.plateColor + 1).ToString();

		// 数値
		m_unit_character wunit = get_char_data.getUnitData();
		// _window上のLV
		textLv.text = get_char_data.Lv.ToString();
		// _window上の名前
		textCharaName.text = get_char_data.getName();
		// _new charaID
		textCharaId.text = wunit.DispId.ToString("000");
		textParamHp.text = get_char_data.Hp.ToString();
		textParamStr.text = get_char_data.Str.ToString();
		textParamInt.text = get_char_data.Int.ToString();
		textParamAgi.text = get_char_data.Agi.ToString();
		textParamLuk.text = get_char_data.Luk.ToString();

		// 装備
		// _ 武器のIDを参照して、GameObjectにセットしてる
		string iconName = MenuCommon.GetIconSprName(2, weaponId);
		// _ 武器のatlasとspriteName
		sprWeapon.atlas = AssetLoader.GetItemAtlas();
		sprWeapon.spriteName = iconName;
		// _ 武器IDを表示
		Utility.Log(weaponId);
		m_unit_weapon wwdata = MasterData.UnitWeaponData[weaponId];
		// _ textWeaponの名前をセット
		textWeaponName.setString(wwdata.Name);
		// _ 武器のレアリティ枠のスプライトを設定
		sprWeaponFrame.spriteName = MenuCommon.GetRarityFrameSprName(2, weaponId);

		//表示中のキャラグレードアイコン情報をセット
		string iconSpriteName = MenuCommon.getGradeIconName(get_char_data);
		if (!String.IsNullOrEmpty(iconSpriteName)) {
			// レアリティアイコンのウィンドウ上の表記
			textRarity.spriteName = iconSpriteName;
			textRarity.gameObject.SetActive (true);
		} else {
			textRarity.gameObject.SetActive (false);
		}

		gobjGetEffect.SetActive(false);
		gobjNewEffect.SetActive (false); 

		// Stays disabled until Update's timer passes 1.5 s, which also blocks the Escape shortcut
		// until then.
		gobjOkBtn.GetComponentInChildren<UIButton>().isEnabled = false;

		//アイテムゲットウィンドウ初期化
		if (gobjItemGetWindow != null)
		{
			gobjItemGetWindow.GetComponent<QuestClearQuestItemWindow> ().Initialize (null, null, false);
			gobjItemGetWindow.SetActive (false);
		}

		// Cleared so Update runs the timer again for this display.
		mOnOk = false; 
	}


	/// <summary>
	/// Enables OK at once. The effect branch reads mEffectStat as left by an earlier run, because
	/// SetStart below resets it to 0; on a fresh window nothing plays here.
	/// </summary>
	public void InitializeTest(bool isPlayAnim, bool isNew)
	{
		gobjOkBtn.GetComponentInChildren<UIButton>().isEnabled = true;
		gobjGetEffect.SetActive (false);
		gobjNewEffect.SetActive (false);

		//表示設定
		if (mEffectStat != 0)
		{
			//アクションコマンド
			if (isPlayAnim)
			{
				gobjGetEffect.SetActive (true);
				gobjGetEffect.GetComponentInChildren<Script_SpriteStudio_Root> ().AnimationPlay (-1, 1);
			}

			//NEWマーク
			if (isNew)
			{
				gobjNewEffect.SetActive (true);
				gobjNewEffect.GetComponentInChildren<Script_SpriteStudio_Root> ().AnimationPlay ();
			} 
		
		}

		SetStart ();
	}

	/// <summary>
	/// Windowの表示を開始
	/// </summary>
	public void SetStart()
	{
		mIsInitialize = true; 

		//決定SE
		SoundDrv.PlaySe("se1028");

		// Restarts the timer and the state machine from state 0.
		mWaitCnt = 0;
		mEffectStat = 0;
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update () 
	{
		//--------------------------------------------------
		// 表示開始前は処理を行わない
		//--------------------------------------------------
		if (!mIsInitialize)return;
		
		//キー入力
		if(Input.GetKeyDown(KeyCode.Escape) && gobjOkBtn.GetComponentInChildren<UIButton>().isEnabled)
		{
			// Escape runs OnOk only while the OK button is enabled.
			OnOk ();
		}

		//立ち絵ロード終わってたら始める
		if (AssetLoader.IsLoadEnd()) {

			// Runs on every frame after loading ends, reassigning the atlas and sprite each time,
			// and keeps running even after mOnOk is set.
			sprCharaIllust.GetComponent<UISprite> ().atlas = AssetLoader.GetCharaIllustAtlas (mGrpId);
			sprCharaIllust.GetComponent<UISprite> ().spriteName = string.Format ("Illust_Job_{0:D3}", mGrpId);
			gobjBgCharaBase.transform.localPosition = Vector3.zero;

			//胸から上を使う。
			bool isWide = Screen.width / (float)Screen.height < 0.6f;

			//画像が無い場合、簡易立ち絵を使う。
			if (sprCharaIllust.GetComponent<UISprite> ().GetAtlasSprite () == null) {
				sprCharaIllust.SetActive (false);
				sprStandardIllust.SetActive (true);

				sprStandardIllust.GetComponent<UISprite> ().atlas = AssetLoader.GetCharaAtlas();
				sprStandardIllust.GetComponent<UISprite> ().spriteName = string.Format ("Menu_Job_{0:D3}_0", mGrpId);

				//横画面子供はで下へ下げる
				if (isWide) {
					gobjBgCharaBase.transform.localPosition = new Vector3 (0, 30, 0);
				}
			} else {
				sprCharaIllust.SetActive (true);
				sprStandardIllust.SetActive (false);

				//横画面大人はで下へ下げる
				if (isWide) {
					gobjBgCharaBase.transform.localPosition = new Vector3 (0, 90, 0);
				}
			}

		}

		//OKが押されて消えるときは、このフレーム以降は処理を行わない
		if (mOnOk)return;
		
		//今の所最大1.5秒
		// エフェクトを表示して、1.5秒後にOKボタンを反応可能する
		mWaitCnt += Time.deltaTime;
		switch (mEffectStat)
		{
		case 0:
		{
			// At 60 frames per second this passes at about the 31st frame after SetStart.
			if (mWaitCnt > 0.5f) 
			{
				//取得エフェクト
				gobjGetEffect.SetActive(true);
				gobjGetEffect.GetComponentInChildren<Script_SpriteStudio_Root>().AnimationPlay(-1, 1);
				mEffectStat = 1;
			}
		}
			break;
		case 1:
		{
			if (mWaitCnt > 1.5f) 
			{
				//決定ボタン有効
				gobjOkBtn.GetComponentInChildren<UIButton>().isEnabled = true;				
				// State 2 has no case, so the timer keeps counting with no further effect.
				mEffectStat = 2;
			}
		} 
			break;
		}

		// NEWの場合、キャラアニメが再生されていなければNEWエフェクトを表示
		if (PictResData.isNew && !gobjNewEffect.activeSelf &&
			!gobjCharaAnim.GetComponent<Animation>().isPlaying)
		{
			gobjNewEffect.SetActive(true);
			gobjNewEffect.GetComponentInChildren<Script_SpriteStudio_Root>().AnimationPlay();
		} 
	}

	/// <summary>
	/// OKボタンを押した時の処理
	/// </summary>
	private void OnOk()
	{
		gobjOkBtn.GetComponentInChildren<UIButton>().isEnabled = false;

		//決定SE
		SoundDrv.PlaySe("se1001");
		
		// Starts the bonus list from its first entry.
		mBonusCnt = 0;
		if (gobjItemGetWindow != null)
		{
			// If a bonus entry was set, OK stays disabled and mOnOk stays false; the message
			// object waits for pushConfirmButton to run out of entries.
			if (!setItemWindow())
			{			
				// 次のメッセージへ
				gobjMessageObj.SetActive(true);
				gobjMessageObj.SendMessage("OnOk");
				mOnOk = true; 
			}
		}
		else
		{
			// Only this path also resets the timer state.
			mEffectStat = 0;
			mOnOk = true;
			
			// 次のメッセージへ
			gobjMessageObj.SetActive(true);
			gobjMessageObj.SendMessage("OnOk");
		}
	}

	//ボーナス表示から戻ってきた時の制御
	private void pushConfirmButton()
	{
		//ボタンON
		mBonusCnt++;

		// Each call moves to the next bonus entry. The message object receives OnOk only when no
		// further entry was set.
		if (!setItemWindow())
		{

			//▼ ボーナス表示も終わった
			// 次のメッセージへ
			gobjMessageObj.SetActive(true);
			gobjMessageObj.SendMessage("OnOk");
			mOnOk = true;

			//決定SE
			SoundDrv.PlaySe("se1001");
		}
		else
		{
			SoundDrv.PlaySe("se1001");
		}
	}

	//ボーナス情報をセット
	private bool setItemWindow()
	{
		// With two entries, mBonusCnt 0 and 1 each set the window and return true; at 2 it returns
		// false and the message object gets OnOk.
		if (MenuCommon.addPlateBonus.Count > mBonusCnt)
		{
			gobjItemGetWindow.GetComponent<QuestClearQuestItemWindow>().Set((int)MenuCommon.addPlateBonus[mBonusCnt].Type, MenuCommon.addPlateBonus[mBonusCnt].Id, MenuCommon.addPlateBonus[mBonusCnt].Amount, false);
			return true;
		}
		return false;
	}
}
