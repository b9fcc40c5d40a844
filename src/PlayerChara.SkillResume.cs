/*
 * Restores a player character's skill and status-effect state when a saved battle is resumed,
 * builds the character's basic-attack effect object, downloads and attaches its premium skill
 * asset bundle, and announces job skill use. SkillResumeCheck reads the saved data for slot mId
 * from GameResData and QuestResData.resumeBattle, hands the saved buff and debuff list to the
 * debuff controller through DataResume, then checks each effect and turns its visuals and flags
 * back on. JoinPremiumSkill runs as a coroutine and sets mIsFinishLoadPrmeium when it finishes or
 * skips loading. It also stores matTransMaterial for jobs 35 and 395, which SkillResumeCheck
 * applies when a transform buff is restored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class PlayerChara : MonoBehaviour
{
	public void SkillResumeCheck()
	{
		// ジョブIDチェック追加（有効になるのをこのダンジョン以降にする予定のため
		int jobId = GameResData.player[mId].jobId;

		// For job 112, a saved premium count above zero re-applies the spilitWave state with the
		// premium's param1 and refreshes the character's attribute display.
		if (jobId == 112)
		{
			if ( QuestResData.resumeBattle.premCount[mId] > 0 )
			{
				SetDebuffState(Define.eStateEffectId.spilitWave, GameResData.player[mId].premiumData.param1, 0, 0, 0);
				gobjPlayerController.GetComponent<PlayerCharaController>().UpdateAttrChara(mId, false);
			}
		}
		// 奮起
		Define.eSkill selId = GameResData.player[mId].skillData.id;
		// The strength bonus is computed again from UpdateOverPowerStr and not read from saved
		// data. It is then capped at the portion of attack above 100%.
		if (GameResData.player[mId].skillBonus.skillQuest > 0)
		{
			if ((selId == Define.eSkill.s001_OverPower) ||
				(selId == Define.eSkill.s036_WarCry))
			{
				GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
				// param1 is a percentage of attack, and float division keeps the fraction. For
				// example, atk 1000 with param1 150 gives 1000 * (1.5 - 1) = 500. With param1 of
				// 100 or less the cap is zero or negative, so strUp ends up at that value.
				int limitStr = (int)((float)(status.atk) * ((float)(GameResData.player[mId].skillData.param1) / 100 - 1));
				GameResData.player[mId].skillBonus.strUp = UpdateOverPowerStr();
				if (GameResData.player[mId].skillBonus.strUp > limitStr)
				{
					GameResData.player[mId].skillBonus.strUp = limitStr;
				}
				if (GameResData.questData.isChocoboDungeon)
				{
					EnableOverPowerEffect(true);
				}
			}
		}

		//変幻の型
		if ((GameResData.player[mId].skillBonus.skillTurn > 0) && (selId == Define.eSkill.s012_AlterEgo))
		{
			// The plain AlterEgo check uses skillTurn, while ShadowAlterEgo below uses skillQuest.
			// Both mark the skill as active and hide the character.
			mIsSkillAct = true;
			gameObject.GetComponent<BattleCharaCommon>().IsHide = true;
			if (GameResData.questData.isChocoboDungeon)
			{
				EnableAlterEgo(true);
			}
		}

		//もっとも愛する変幻の型…
		if ((selId == Define.eSkill.s039_ShadowAlterEgo) && (GameResData.player[mId].skillBonus.skillQuest > 0))
		{
			mIsSkillAct = true;
			gameObject.GetComponent<BattleCharaCommon>().IsHide = true;
			if (GameResData.questData.isChocoboDungeon)
			{
				EnableShadowAlterEgo(true);
			}
		}

		//バフ・デバフ
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().DataResume(QuestResData.resumeBattle.playerDebuffData[mId]);

		//フォースシールド
		if (IsSetBuff(Define.eStateEffectId.shieldOfLight) == true) SetShieldOfLightState(true);
		//【鼓舞】
		if (IsSetBuff(Define.eStateEffectId.encourage) == true)
		{
			m_unit_premium_skill encourageData = GetEnCourageData();
			if (encourageData == null)
			{
				// With no premium skill record, the encourage state falls back to a value of 120.
				SetEnCourageState(true, 120f);
			}
			else
			{
				SetEnCourageState(true, (float)encourageData.Param0[0]);
			}
		}
		//エレメント（闇）
		if (IsSetBuff(Define.eStateEffectId.elementDark) == true)
		{
			SetAddElement(7);
		}
		//魔法の詩／守護の詩
		if (IsSetBuff(Define.eStateEffectId.enochian) == true) SetEnochianState(true, true);
		//殺意の波動／狂撃の証
		if (IsSetBuff(Define.eStateEffectId.sealMagic) == true) SetSealMagicState(true, true);
		//戦力調査／魂の輝き
		if (IsSetBuff(Define.eStateEffectId.remember) == true) SetRememberState(true, true, false);

		//血のカード
		if ((jobId == 38) && (IsSetBuff(Define.eStateEffectId.bloodyCard) == true)) SetLuckUpState(true);

		//プリテンドストロング
		if (IsSetBuff(Define.eStateEffectId.pretendStrong) == true) SetPretendStrongState(true);
		//追跡捜査／名推理!
		if (IsSetBuff(Define.eStateEffectId.dolphine) == true) SetDolphinBuff(true);

		//マッシブアンカー
		if (IsSetBuff(Define.eStateEffectId.massiveAnchor) == true) SetPremFlyBuff(true);

		//復讐モード
		if (IsSetBuff(Define.eStateEffectId.revengeMode) == true) SetRevengeModeState(true);

		//限界モード
		if ( IsSetBuff( Define.eStateEffectId.mafuken ) == true ) SetMafukenParam( true );

		//変身中
		if (IsSetBuff(Define.eStateEffectId.transform) == true)
		{
			// The material is swapped before SetTransFormState. matTransMaterial is assigned only
			// in JoinPremiumSkill, and only for jobs 35 and 395.
			gobjCharaPosition.GetComponent<CharaMgr>().SetMaterial(matTransMaterial);	//マテリアルの再張り
			SetTransFormState(true);
		}

		//獣性解放
		if (IsSetBuff(Define.eStateEffectId.arousal) == true)
		{
			SetArousalState(true);
			// Restarts the in-progress premium control effect under slot 101 so the arousal
			// visuals run again after the resume.
			gobjPremiumSkill.GetComponent<JobSkillController>().Set(101, "Abi_Prem_2501_During_Control", Vector3.zero, Vector3.zero, false, false, false);
		}

		//最後の奥の手
		if (IsSetBuff(Define.eStateEffectId.lastResort) == true)
		{
			SetLastResortState(true);
			gobjPremiumSkill.GetComponent<JobSkillController>().Set(101, "Abi_Prem_3801_During_Control", Vector3.zero, Vector3.zero, false, false, false);
		}

		//地震
		if (IsSetBuff(Define.eStateEffectId.earthquake) == true) SetEarthquakeState(true);

		//凶暴
		if (IsSetBuff(Define.eStateEffectId.violent) == true)
		{
			PlayerCharaDebuffController.DebuffData data = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.violent);
			gobjPremiumSkill.GetComponent<JobSkillController>().Set(101, "Abi_Prem_0681_During_Control", Vector3.zero, Vector3.zero, false, false, false);
			// The violent state's saved option value is copied back into mPremSelectId. GetDataOne
			// reads from the controller that DataResume filled above.
			mPremSelectId = data.option;
		}
		//召喚
		if (IsSetBuff(Define.eStateEffectId.psSummon) == true)
		{
			// The premium data is replaced by the summoned form's parameters before
			// ChangePremiumSkill runs, so that call sees the new data.
			GameResData.player[mId].premiumData.Set(GetPremiumParam(1));
			gobjPlayerController.GetComponent<PlayerCharaController>().ChangePremiumSkill(mId);
		}
		//古代の宝物
		if (IsSetBuff(Define.eStateEffectId.dragonTreasure) == true)
		{
			UpdateDragonTreasure(true);
		}
		//リベンジャー用
		if (jobId == 464)
		{
			if (IsSetBuff(Define.eStateEffectId.meteorStrike))
			{
				PlayerCharaDebuffController.DebuffData data = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.meteorStrike);
				// The luck bonus comes back only when the saved param0 is positive. The damage
				// limit from param2 is restored whenever meteorStrike is set.
				if (data.param0 > 0)
				{
					SetLuckUpState(true);
				}
				SetPremDamageLimit(GameResData.player[mId].premiumData.param2);
			}
		}

		//条件発動
		PlayerCharaDebuffController.DebuffData _data = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.elementUp);
		// elementUp is tested through the entry's isActive flag and not IsSetBuff. Its option is
		// passed on as the element bonus argument.
		if (_data.isActive)
		{
			UpdateAcceElementBonus(true, _data.option);
		}

		//弾数同期
		if(IsSetBuff(Define.eStateEffectId.machineGun))
		{
			// The shot count is taken from the saved premium count.
			mSortieNum = QuestResData.resumeBattle.premCount[mId];
		}

		//精神/混沌の世界
		if (IsSetBuff(Define.eStateEffectId.superNova) || IsSetBuff(Define.eStateEffectId.bigBurn) || IsSetBuff(Define.eStateEffectId.shadowFlare) || IsSetBuff(Define.eStateEffectId.meteorite10) || IsSetBuff(Define.eStateEffectId.thunderOfReferee) || IsSetBuff(Define.eStateEffectId.missing) || IsSetBuff(Define.eStateEffectId.jechtShoot) || IsSetBuff(Define.eStateEffectId.waveChannon) || IsSetBuff(Define.eStateEffectId.megaFlare) || IsSetBuff(Define.eStateEffectId.completeAltema) || IsSetBuff(Define.eStateEffectId.gigaflareSword) || IsSetBuff(Define.eStateEffectId.newtonsRings ) || IsSetBuff(  Define.eStateEffectId.apocalypseChaos ) || IsSetBuff( Define.eStateEffectId.impration ) || IsSetBuff(  Define.eStateEffectId.grandCross ) || IsSetBuff(  Define.eStateEffectId.eyebrowsDragon) ||IsSetBuff(  Define.eStateEffectId.destructiveSword))
		{
			// Jobs 312, 311, 323 and 360 each restore mPremMsgCnt from the option of their own
			// effect. Job 360 also writes that value back into premCount.
			// SetChaosAbilityState(false) runs for any listed effect, whatever the job.
			if (jobId == 312)
			{
				PlayerCharaDebuffController.DebuffData _datas = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne( Define.eStateEffectId.completeAltema );
				mPremMsgCnt = _datas.option;
			}
			else if (jobId == 311)
			{
				PlayerCharaDebuffController.DebuffData _datas = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne( Define.eStateEffectId.newtonsRings );
				mPremMsgCnt = _datas.option;
			}
			else if (jobId == 323)
			{
				PlayerCharaDebuffController.DebuffData _datas = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne( Define.eStateEffectId.apocalypseChaos );
				mPremMsgCnt = _datas.option;
			}
			else if (jobId == 360)
			{
				PlayerCharaDebuffController.DebuffData _datas = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne( Define.eStateEffectId.impration );
				mPremMsgCnt = _datas.option;
				QuestResData.resumeBattle.premCount[mId]= mPremMsgCnt;
			}
			SetChaosAbilityState(false);
		}

		//暗闇
		for(int i = 0;i < 10;++i)
		{
			// Scans a fixed 10 saved slots and skips inactive ones. A darkness entry sets
			// maskLine, and nothing here clears it.
			if (!QuestResData.resumeBattle.playerDebuffData[mId][i].isActive) continue;

			if (QuestResData.resumeBattle.playerDebuffData[mId][i].id == Define.eStateEffectId.darkness)
			{
				QuestResData.maskLine[mId] = true;
			}
		}

		//デバフ付与
		GameResData.player[mId].isDebuffGrant = IsSetBuff(Define.eStateEffectId.debuff);

		//麻痺
		if (IsSetBuff(Define.eStateEffectId.sleep) == true)
		{
			// Sleep, slow and freeze each call UpdateAvoid(true), so the call can run up to three
			// times when several are active.
			UpdateAvoid(true);
		}
		//拘束
		if (IsSetBuff(Define.eStateEffectId.slow) == true)
		{
			UpdateAvoid(true);
		}
		//凍結
		if (IsSetBuff(Define.eStateEffectId.freeze) == true)
		{
			UpdateAvoid(true);
		}
		//リピート
		if (IsSetBuff(Define.eStateEffectId.Repeatedly) == true)
		{
			PlayerCharaDebuffController.DebuffData _repeatData = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.Repeatedly);
			// Repeatedly and receiveDamageUp both feed their param0 into SetReceiveDamageState.
			// When both are active, the receiveDamageUp call runs last.
			SetReceiveDamageState(true, _repeatData.param0);
		}
		//ダメージ増加
		if (IsSetBuff(Define.eStateEffectId.receiveDamageUp) == true)
		{
			PlayerCharaDebuffController.DebuffData _damageData = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.receiveDamageUp);
			SetReceiveDamageState(true, _damageData.param0);
		}

		//そよ風モード
		if (IsSetBuff(Define.eStateEffectId.breezeCloak))
		{
			// The equip check result is cast to int and used as the cloak's parameter.
			int param = (int)IsEquipExItem(Define.IID_BREEZECLOAK);
			SetBreezeCloakParam(param);
		}
		
		//天使の首飾り
		if (IsSetBuff(Define.eStateEffectId.angelNecklace))
		{
			int param = (int)IsEquipExItem(Define.IID_ANGEL_NECKLACE);
			SetAngelNecklaceParam(param);
		}

		//属性付与攻撃
		if (IsSetBuff( Define.eStateEffectId.weaponElement ) == true ) UpdateWeaponOption();
	}

	public GameObject JoinBasicAttackEffect()
	{
		GameObject inst = null;
		CharacterLoader.CharaData data = CharacterLoader.GetData(mId);
		// With no per-character weapon effect prefab, a default name is built from the weapon type
		// as two digits. For example, weapon type 5 gives "WeaponEffect_05_000". mStrBasicEffect
		// is set even on the early null return.
		if (data.weaponEffect == null)
		{
			int weaponType = GameResData.player[mId].weaponType;
			mStrBasicEffect = "WeaponEffect_" + weaponType.ToString("00") + "_000";
			// Returns null without creating anything when the attack effect controller already
			// reports a debug effect for this weapon type at index 0.
			if (gobjAttackEffect.GetComponent<AttackEffectController>().DebugIsSetEffect(weaponType, 0) == true)
			{
				return null;
			}
			GameObject basicAttackObject = Resources.Load("Character/BasicEffectPrefab/" + mStrBasicEffect) as GameObject;
			inst = Instantiate(basicAttackObject) as GameObject;
		}
		else
		{
			mStrBasicEffect = data.weaponEffect.name;
			inst = Instantiate(data.weaponEffect) as GameObject;
		}

		// The new effect is parented under the attack effect root with unit scale and zero offset,
		// and left inactive for the caller to show later.
		inst.transform.parent = gobjAttackEffect.transform;
		inst.transform.localScale = Vector3.one;
		inst.transform.localPosition = Vector3.zero;
		inst.SetActive(false);

		return inst;
	}

	private IEnumerator JoinPremiumSkill(System.Object data)
	{
		CharacterLoader.CharaData chara = (CharacterLoader.CharaData)data;

		// Each early exit still sets mIsFinishLoadPrmeium, so code waiting on that flag is not
		// left blocked.
		if (!GameResData.player[mId].premiumData.enable)
		{
			mIsFinishLoadPrmeium = true;
			yield break;
		}

		// Tutorial quests, and premium data with asset version 0, also disable the premium skill
		// itself.
		if (GameResData.questData.isTutorialQuest || GameResData.player[mId].premiumData.assetversion.Version == 0)
		{
			GameResData.player[mId].premiumData.enable = false;
			mIsFinishLoadPrmeium = true;
			yield break;
		}
		int preId = GameResData.player[mId].jobId;

		// Waits for the Unity cache before LoadFromCacheOrDownload uses it.
		while (!Caching.ready)
			yield return null;

		// The job id is padded to three digits with a trailing 1. For example, job 7 gives
		// "Premium_0071.unity3d" under the premium data's directory.
		string url = string.Format("{0}premium/{1}/Premium_{2:D3}{3}.unity3d", DefineURL.AssetBundleURL, GameResData.player[mId].premiumData.assetversion.Directory, preId, 1);
		Utility.Log(string.Format("premiumskill: {0}  version: {1}", url, GameResData.player[mId].premiumData.assetversion.Version));
		// The cache version adds the asset version and DefineURL.IUnityVersion, so raising either
		// one forces a fresh download.
		WWW www = WWW.LoadFromCacheOrDownload(url, GameResData.player[mId].premiumData.assetversion.Version + DefineURL.IUnityVersion);
		yield return www;

		AssetBundle bundle;
		if (www.error == null)
		{
			bundle = www.assetBundle;
		}
		else
		{
			Utility.Log(www.error);
			//リトライ
			base.StopCoroutine("JoinPremiumSkill");
			base.StartCoroutine("JoinPremiumSkill", data);
			yield break;
		}
		GameObject premium_skill_prefab = (GameObject)bundle.mainAsset;
		GameObject skill = Instantiate(premium_skill_prefab) as GameObject;
		skill.transform.parent = gobjPremiumSkill.transform;
		skill.transform.localScale = Vector3.one;
		skill.transform.localPosition = Vector3.zero;
		skill.SetActive(false);
		// Unload(false) frees the bundle but keeps the instance created from its main asset.
		bundle.Unload(false);
		bundle = null;
		www.Dispose();
		www = null;

		if (preId == 249)
		{
			// Job 249 passes the base material and no weapon effect material. Every other job
			// passes no base material and matWeaponEffect.
			gobjPremiumSkill.GetComponent<JobSkillController>().Initialize(gameObject, chara.baseMaterial, chara.weaponMaterial, null);
		}
		else
		{
			gobjPremiumSkill.GetComponent<JobSkillController>().Initialize(gameObject, null, chara.weaponMaterial, matWeaponEffect);
		}

		if (preId == 35)
		{
			// Job 35 loads its transform material and switches it to the SpriteStudio5 mix shader.
			matTransMaterial = Resources.Load("Character/BasicMaterial/Job_035T") as Material;
			matTransMaterial.shader = Shader.Find("Custom/SpriteStudio5/Mix");
		}

		if (preId == 395)
		{
			matTransMaterial = Resources.Load("Character/PremiumWeapon/Job_Weapon_00_801") as Material;
			matTransMaterial.shader = Shader.Find("Custom/SpriteStudio5/Mix");

			string strWeaponEffect = "WeaponEffect_00_801";
			GameObject efcPrefab = Resources.Load("Character/PremiumWeapon/" + strWeaponEffect) as GameObject;
			GameObject inst  = Instantiate(efcPrefab) as GameObject;
			inst.transform.parent = gobjAttackEffect.transform;
			inst.transform.localScale = Vector3.one;
			inst.transform.localPosition = Vector3.zero;
			inst.SetActive(false);
			// Job 395 gets a second inactive copy of the same weapon effect under the attack
			// effect root.
			GameObject inst2 = Instantiate(efcPrefab) as GameObject;
			inst2.transform.parent = gobjAttackEffect.transform;
			inst2.transform.localScale = Vector3.one;
			inst2.transform.localPosition = Vector3.zero;
			inst2.SetActive(false);
		}
		mIsFinishLoadPrmeium = true;
	}

	public void InitializeUpdateStatus( GameResData.CharaStatus state )
	{
		// Forwards the status to BattleCharaCommon.
		gameObject.GetComponent< BattleCharaCommon >().UpdateStatus( state );
	}

	private void SetJobSkillName( bool isMultiEntry = true, string skillName = "" )
	{
		Define.eSkill skillId = GameResData.player[mId].skillData.id;
		// Shows the skill name, lets the enemy controller react to the skill's list id, and starts
		// the support memoria with the current animation offset.
		gobjSkillName.GetComponent<PlayerJobSkill>().Set(skillName);
		int skillListId = GameResData.player[mId].skillData.listId;
		gobjEnemyController.GetComponent<EnemyController>().CheckJobSkillOp(skillListId, (int)skillId, gameObject);
		gobjPlayerController.GetComponent<PlayerCharaController>().SetSupportMemoria(skillId, GetAnimOfs());

		//	マルチ	//
		if(GameResData.questData.isMulti && isMultiEntry)
		{
			// In multiplayer the skill start and a hate increase for the local player are sent to
			// all Photon targets. Passing isMultiEntry as false runs only the local steps.
			PffMultiPlay.PffmpManager mgr = PffMultiPlay.PffmpManager.GetPffmpManager();
			mgr.SetActionStart(mId, PffMultiPlay.ePffmpAction.JobSkill, (int)skillId, PhotonTargets.All);
			mgr.AddHateJS(mgr.myPlayerID, PhotonTargets.All);
		}
	}
}
