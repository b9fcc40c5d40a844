#if UNITY_ANDROID && !UNITY_EDITOR
#define ANDROID_USE_GPLAY
#endif

using UnityEngine;
using System;
using System.Linq;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;


public partial class
Menu_PartyScript : BodyMenuBase
{
	//パーティー編成ルートメニュー
	void
	setPartyOrganizeRootMenu()
	{
		MainMenuScript.closeMenuInputMask();

	
		//カテゴリ名
		MainMenuScript.setSubCategoryName( "パーティー編成" , false ) ;
		MainMenuScript.changeCategory( MenuCommon.MenuType.Party ) ;
		MainMenuScript.setUI(
			MenuCommon.UI.Categorie |
			MenuCommon.UI.ReturnButton |
			MenuCommon.UI.ScrollActivity |
		    MenuCommon.UI.PartyPresetTab
		,	MenuCommon.UI2.None 
		) ;
		
		MainMenuScript.updateMaterialWindow( MenuCommon.ActivityTextDataDict[14] ) ;

		allPartyMenuObjectDisable();
		// パーティメニューを表示
		partyOrganizeRootObject.transform.localPosition = Vector3.zero ;
		partyOrganizeRootObject.SetActive( true ) ;
		isQuestStartEdit = false ;
		SkipLeaderReopen = false;

		tabInitialize();

		u_user_party party = MenuCommon.UserUnit.getCurrentParty() ;

		int total_hp = 0 ;
		int total_int = 0;
		for( int index = 0 ; index < 4 ; index ++ )
		{
			GameObject plate = partyOrganizeRootObject.transform.Find( "Plate_" + index ).gameObject ;
			plate.GetComponent<UIButtonMessage>().enabled = true;
			plate.GetComponent<BoxCollider>().enabled = true;

			if( MenuCommon.UserUnit.PossData.ContainsKey( party.chara[ index ] ) )
			{
				u_character chara_data = MenuCommon.UserUnit.PossData[ party.chara[ index ] ] ;
				m_unit_character m_chara = chara_data.getUnitData();

				int skillID = chara_data.getUnitBaseJobSkillID();
				bool bEnhanced; //ダミー

				m_unit_job_skill jobskill = chara_data.getUnitJobSkill(out bEnhanced, false, false, false, false);

				CatalogItemOption option = plate.GetComponent<CatalogItemOption>();
				option.CharacterStatus = chara_data;

				int Hp = chara_data.Hp;
				int Int = chara_data.Int;

				float equipHp = 0.0f;
				float equipInt = 0.0f;

				for( int i = 0 ; i < 5 ; i ++ )
				{
					if( MenuCommon.UserItem.PossData.ContainsKey( party.equip[ index ][ i ] ) )
					{
						u_item item_data = MenuCommon.UserItem.PossData[ party.equip[ index ][ i ] ] ;

						m_unit_specialy specialy = new m_unit_specialy();
						if( item_data.Kind == 0 )
						{
							// 武器
							m_unit_weapon weapon = (m_unit_weapon) item_data.getEquipData();

							float weapon_ratio = chara_data.getWeaponStatusRatio( weapon.Kind ); //武器ステータス比率

							specialy = MenuCommon.GetCharaSpecialyData( m_chara.Cid, item_data.Kind, item_data.Iid );

							if(m_chara.isStringItem(item_data))
							{
							   equipHp += Mathf.FloorToInt( (item_data.Hp * weapon_ratio) );
							   equipInt += Mathf.FloorToInt( (item_data.Int * weapon_ratio) );
							}
							else
							{
							   equipHp += Mathf.FloorToInt( (item_data.Hp * weapon_ratio) / 2 );
							   equipInt += Mathf.FloorToInt( (item_data.Int * weapon_ratio) / 2 );
							}
							if (jobskill != null) {
								m_unit_weapon.m_unit_weapon_js weaponjs = weapon.getJsStatusFromSkillID(jobskill.Id);
								if (weaponjs != null) {
									equipHp += weaponjs.Hp;
									equipInt += weaponjs.Int;
								}
							}
						}
						else
						{
							// アビリティ
							m_unit_ability ability = (m_unit_ability) item_data.getEquipData();
							if( ! ability.LeaderStatus && ability.isJobSkillAccessoryEnable(skillID))
							{
								specialy = MenuCommon.GetCharaSpecialyData( m_chara.Cid, 2, ability.Id );
								MenuCommon.UnitQuestBonus bonus = MenuCommon.GetUnitQuestBonus( -1, 2, ability.Id, -1 );
								equipHp += Mathf.FloorToInt( ability.Hp * (bonus.hp) );
								equipInt += Mathf.FloorToInt( ability.Int * (bonus.inte) );

		  						if(item_data.isGearEquip())
								{
									equipHp += Mathf.FloorToInt( item_data.Hp * (bonus.hp) );
									equipInt += Mathf.FloorToInt( item_data.Int * (bonus.inte) );
		                		}

								equipHp += Hp * (ability.HpRate / 100.0f);
								equipInt += Int * (ability.IntRate / 100.0f);
							}
						}

						//装備アイコン
						GameObject equip_icon =  plate.transform.Find( "Page1/Slot_" + (i + 1) + "/SlotIcon" ).gameObject ;
						equip_icon.SetActive( true ) ;
						equip_icon.GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas() ;
						equip_icon.GetComponent<UISprite>().spriteName = item_data.getIconName() ;

						//レアフレーム
						GameObject rare_frame =  plate.transform.Find( "Page1/Slot_" + (i + 1) + "/SlotRareFrame" ).gameObject ;
						rare_frame.SetActive( true ) ;
						rare_frame.GetComponent<UISprite>().spriteName = MenuCommon.GetItemRarityFrameSprName( item_data ) ;

						plate.transform.Find( "Page1/Slot_" + (i + 1) + "/Empty_SlotRareFrame" ).gameObject.SetActive(false) ;

						//ステートアイコン(1)
						GameObject stateIcon_1 =  plate.transform.Find( "Page1/Slot_" + (i + 1) + "/StateIcon_0" ).gameObject ;
						stateIcon_1.SetActive( true ) ;
						stateIcon_1.GetComponent<UISprite>().spriteName = MenuCommon.GetBonusUpDown( 0 , specialy.IsBonus ) ;
						if( specialy.IsBonus == false )
						{
							stateIcon_1.SetActive( false ) ;
						}
					}
					else
					{
						//装備アイコン
						GameObject equip_icon =  plate.transform.Find( "Page1/Slot_" + (i + 1) + "/SlotIcon" ).gameObject ;
						equip_icon.SetActive( false ) ;

						//レアフレーム
						GameObject rare_frame =  plate.transform.Find( "Page1/Slot_" + (i + 1) + "/SlotRareFrame" ).gameObject ;
						rare_frame.SetActive( false ) ;

						plate.transform.Find( "Page1/Slot_" + (i + 1) + "/Empty_SlotRareFrame" ).gameObject.SetActive(true) ;

						//ステートアイコン(1)
						GameObject stateIcon_1 =  plate.transform.Find( "Page1/Slot_" + (i + 1) + "/StateIcon_0" ).gameObject ;
						stateIcon_1.SetActive( false ) ;
					}
				}

				Hp += chara_data.getStatus( u_character.Status.HP,u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION );
				Int += chara_data.getStatus( u_character.Status.INT,u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION );

				//キャラ画像
				GameObject chara_icon =  plate.transform.Find( "Character" ).gameObject ;
				chara_icon.SetActive( true ) ;
				chara_icon.GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas() ;
				chara_icon.GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", chara_data.getGid());

				GameObject chara_icon_off =  plate.transform.Find( "Character_Off" ).gameObject ;
				chara_icon_off.SetActive( false ) ;

				//HP/キャラ名
				GameObject chara_name_label =  plate.transform.Find( "Page1/Text_CharaName" ).gameObject ;
				chara_name_label.GetComponent<UILabel>().text = string.Format("{0}", chara_data.getName() );

				//レベル
				GameObject lv_label =  plate.transform.Find( "Page1/HP/Text_LvNum" ).gameObject ;
				lv_label.GetComponent<UILabel>().text = ( chara_data.isLimitLv() ? MenuCommon.LvMaxString : chara_data.Lv.ToString() );

				UISprite memoriaGradSprite = plate.transform.Find( "Page1/MemoriaGrade").GetComponent<UISprite>() ;
				string gradeSprName = MenuCommon.getGradeIconName(chara_data);
				if (!string.IsNullOrEmpty(gradeSprName)) 
				{
					memoriaGradSprite.spriteName = gradeSprName ;
					memoriaGradSprite.gameObject.SetActive(true);
				} 
				else 
				{
					memoriaGradSprite.gameObject.SetActive(false);
				}

				//合計
				total_hp += System.Math.Max(UnityEngine.Mathf.FloorToInt(Hp + equipHp), 1);
				total_int += System.Math.Max(UnityEngine.Mathf.FloorToInt(Int + equipInt), 0);

				GameObject hp_label =  plate.transform.Find( "Page1/HP/Text_HPNum" ).gameObject ;
				hp_label.GetComponent<UILabel>().text = string.Format("{0}", System.Math.Max(UnityEngine.Mathf.FloorToInt(Hp + equipHp), 1));

				GameObject skillicon =  plate.transform.Find( "Page1/SkillIcon" ).gameObject ;
				GameObject skill_label =  plate.transform.Find( "Page1/Text_skill" ).gameObject ;

				if (jobskill != null) {
					skillicon.SetActive(true);
					skill_label.SetActive(true);
					skill_label.GetComponent<AutoScaleLabel>().setString( string.Format("{0} Lv.{1}", jobskill.Name,jobskill.SkillLv) );
				}
				else {
					skillicon.SetActive(false);
					skill_label.SetActive(false);
				}

				m_unit_leader_skill leader = chara_data.getUnitLeaderSkill();

				GameObject leader_select = plate.transform.Find( "LeaderSelect" ).gameObject;
				leader_select.SetActive( true );
				if( index == party.LeaderIndex)
				{
					//リーダーキャラ
					leader_select.GetComponent<UISprite>().spriteName = "Menu_LeaderSelectBtn_1" ;

					if( leader != null ){
						plate.transform.Find( "Cursor" ).gameObject.SetActive( true );

						plate.transform.Find( "CharacteristicFrameFilter" ).gameObject.SetActive( true );
					}
					else{
						plate.transform.Find( "Cursor" ).gameObject.SetActive( false );

						plate.transform.Find( "CharacteristicFrameFilter" ).gameObject.SetActive( false );
					}
				}
				else
				{
					leader_select.GetComponent<UISprite>().spriteName = "Menu_LeaderSelectBtn_0" ;

					plate.transform.Find( "Cursor" ).gameObject.SetActive( false );

					plate.transform.Find( "CharacteristicFrameFilter" ).gameObject.SetActive( false );
				}

				if( leader != null )
				{
					GameObject leader_characteristic = plate.transform.Find( "Page2/LeaderCharacteristic" ).gameObject;
					leader_characteristic.SetActive( true );

					GameObject leader_characteristic_data = plate.transform.Find( "Page2/LeaderCharacteristic/Text_LeaderCharacteristicData" ).gameObject;
					leader_characteristic_data.GetComponent<AutoScaleLabel>().setString( leader.getInfoText( false ) );

				}
				else
				{
					plate.transform.Find( "Page2/LeaderCharacteristic" ).gameObject.SetActive( false );
				}

				// 称号スロット
				if(m_chara.OverFusionLimit > 0)
				{
					for(int lv = 1; lv <= 5; ++lv)
					{
						if(lv > m_chara.OverFusionLimit)
						{
							plate.transform.Find("Page1/OverFusion/OverFusionLv_" + lv).gameObject.SetActive(false);
						}
						else
						{
							plate.transform.Find("Page1/OverFusion/OverFusionLv_" + lv).gameObject.SetActive(true);
							UISprite slotOver = plate.transform.Find("Page1/OverFusion/OverFusionLv_" + lv).GetComponent<UISprite>();
							if(chara_data.OverFusionNum >= lv)
							{
								slotOver.spriteName = "Menu_OverFusionLv_1";
							}
							else
							{
								slotOver.spriteName = "Menu_OverFusionLv_0";
							}
						}
					}
				}
				else
				{
					plate.transform.Find("Page1/OverFusion/OverFusionLv_1").gameObject.SetActive(false);
					plate.transform.Find("Page1/OverFusion/OverFusionLv_2").gameObject.SetActive(false);
					plate.transform.Find("Page1/OverFusion/OverFusionLv_3").gameObject.SetActive(false);
					plate.transform.Find("Page1/OverFusion/OverFusionLv_4").gameObject.SetActive(false);
					plate.transform.Find("Page1/OverFusion/OverFusionLv_5").gameObject.SetActive(false);
				}
				
				// プレミアムスキル(メモリア)
				m_unit_premium_skill good = chara_data.getPremiumSkillData();
				if( good != null )
				{
					plate.transform.Find("Page1/PremiumSkillIcon").gameObject.SetActive(true);
					int mementoIid = good.getMemento();
					if( mementoIid != -1 )
					{
						plate.transform.Find("Page1/PremiumSkillIcon").GetComponent<UISprite>().spriteName = string.Format("Menu_MeIcon_{0}", mementoIid);
					}
				}
				else
				{
					plate.transform.Find("Page1/PremiumSkillIcon").gameObject.SetActive(false);
				}

				// チュートリアル中は装備スロットをタップさせない
				if( MainMenuScript.IsTutorial )
				{
					plate.transform.Find( "Page1/Slot_1" ).GetComponent<BoxCollider>().enabled = false;
				}
				else
				{
					plate.transform.Find( "Page1/Slot_1" ).GetComponent<BoxCollider>().enabled = true;
				}
			}
			else
			{
				CatalogItemOption option = plate.GetComponent<CatalogItemOption>();
				option.CharacterStatus = null;

				for( int i = 0 ; i < 5 ; i ++ )
				{
					//装備アイコン
					GameObject equip_icon =  plate.transform.Find( "Page1/Slot_" + (i + 1) + "/SlotIcon" ).gameObject ;
					equip_icon.SetActive( false ) ;

					//レアフレーム
					GameObject rare_frame =  plate.transform.Find( "Page1/Slot_" + (i + 1) + "/SlotRareFrame" ).gameObject ;
					rare_frame.SetActive( false ) ;

					plate.transform.Find( "Page1/Slot_" + (i + 1) + "/Empty_SlotRareFrame" ).gameObject.SetActive(true) ;

					//ステートアイコン(1)
					GameObject stateIcon_1 =  plate.transform.Find( "Page1/Slot_" + (i + 1) + "/StateIcon_0" ).gameObject ;
					stateIcon_1.SetActive( false ) ;
				}

				//キャラ画像
				GameObject chara_icon =  plate.transform.Find( "Character" ).gameObject ;
				chara_icon.SetActive( false ) ;

				GameObject chara_icon_off =  plate.transform.Find( "Character_Off" ).gameObject ;
				chara_icon_off.SetActive( true ) ;

				//HP/キャラ名
				GameObject chara_name_label =  plate.transform.Find( "Page1/Text_CharaName" ).gameObject ;
				chara_name_label.GetComponent<UILabel>().text = MenuCommon.NoDispString;

				// レベル
				GameObject lv_label =  plate.transform.Find( "Page1/HP/Text_LvNum" ).gameObject ;
				lv_label.GetComponent<UILabel>().text = MenuCommon.NoDispString;

				UISprite memoriaGradSprite = plate.transform.Find( "Page1/MemoriaGrade").GetComponent<UISprite>() ;
				memoriaGradSprite.gameObject.SetActive(false);

				GameObject hp_label =  plate.transform.Find( "Page1/HP/Text_HPNum" ).gameObject ;
				hp_label.GetComponent<UILabel>().text = MenuCommon.NoDispString;

				//技能
				GameObject skillicon =  plate.transform.Find( "Page1/SkillIcon" ).gameObject;
				skillicon.SetActive(false);
				GameObject skill_label =  plate.transform.Find( "Page1/Text_skill" ).gameObject;
				skill_label.SetActive(false);
				//選択カーソル非表示
				plate.transform.Find( "Cursor" ).gameObject.SetActive( false );
				plate.transform.Find( "CharacteristicFrameFilter" ).gameObject.SetActive( false );

				//リーダー特性非表示
				plate.transform.Find( "Page2/LeaderCharacteristic" ).gameObject.SetActive( false );
				//リーダー選択ボタン非表示
				plate.transform.Find( "LeaderSelect" ).gameObject.SetActive( false );

				// 称号スロット
				plate.transform.Find("Page1/OverFusion/OverFusionLv_1").gameObject.SetActive(false);
				plate.transform.Find("Page1/OverFusion/OverFusionLv_2").gameObject.SetActive(false);
				plate.transform.Find("Page1/OverFusion/OverFusionLv_3").gameObject.SetActive(false);
				plate.transform.Find("Page1/OverFusion/OverFusionLv_4").gameObject.SetActive(false);
				plate.transform.Find("Page1/OverFusion/OverFusionLv_5").gameObject.SetActive(false);
				
				// プレミアムスキル(メモリア)
				plate.transform.Find("Page1/PremiumSkillIcon").gameObject.SetActive(false);
				
				plate.transform.Find( "Page1/Slot_1" ).GetComponent<BoxCollider>().enabled = false;
			}
		}

		UILabel hp_label_ = partyOrganizeRootObject.transform.Find( "PartyParam/Text_TotalHPNum" ).gameObject.GetComponent<UILabel>() ;
		hp_label_.text = total_hp.ToString() ;

		UILabel heal_label = partyOrganizeRootObject.transform.Find( "PartyParam/Text_TotalHealNum" ).gameObject.GetComponent<UILabel>() ;
		heal_label.text = BattleCommon.GetHealRate( total_hp, total_int, 1.0f ).ToString() ;
		
		isEditLeaderExtDispMode = false;
		setDispEditLeader( isEditLeaderExtDispMode ) ;
		scrollReset();

		GameObject suppButton = partyOrganizeRootObject.transform.Find("EditSupport").gameObject;
		suppButton.SetActive(MenuCommon.isSupportMemoriaEnabled);
		if (MenuCommon.isSupportMemoriaEnabled && IsReturnSupport) 
		{
			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().editSupportWindow.Initialize(party);
		}
		IsReturnSupport = false;
	}

	//登録中の素材から、指定素材のインデックスを返す
	public static int
	isAlreadySelectedMaterialBox( string id , bool is_character )
	{
		int materialBoxIndex = -1 ;

		for( int i = 0 ; i < MaterialBox.Count ; i ++ )
		{
			if( MaterialBox[i] != null )
			{
				if( is_character == true && MaterialBox[i].IsCharacter == true )
				{
					if( MaterialBox[i].CharacterData.Id == id )
					{
						materialBoxIndex = i ;
						break ;
					}
				}
				else
				if( !is_character && MaterialBox[i].IsItem && MaterialBox[i].ItemData.Id == id )
				{
					materialBoxIndex = i ;
					break ;
				}
			}
		}

		return materialBoxIndex ;
	}


	//仮選択素材内容から、指定素材のインデックスを返す
	public static int
	isAlreadySelectedTempMaterialBox( string id , bool is_character )
	{
		int materialBoxIndex = -1 ;

		for( int i = 0 ; i < 10 ; i ++ )
		{
			if( TempMaterialBox[i] != null )
			{
				if( is_character == true && TempMaterialBox[i].IsCharacter == true )
				{
					if( TempMaterialBox[i].CharacterData.Id == id )
					{
						materialBoxIndex = i ;
						break ;
					}
				}
				else
				if( !is_character && TempMaterialBox[i].IsItem && TempMaterialBox[i].ItemData.Id == id )
				{
					materialBoxIndex = i ;
					break ;
				}
			}
		}

		return materialBoxIndex ;
	}

	void
	closeAlertWindow()
	{
		MainMenuScript.closeMenuWindow() ;
		SoundDrv.PlaySe("se1001");
		MainMenuScript.MainMenuScriptObject.GetComponent< MainMenuScript >().pushBackButtonNoSE();
	}

	void
	closeAlertWindowNoReturn()
	{
		MainMenuScript.closeMenuWindow() ;
		SoundDrv.PlaySe("se1001");
	}
}
