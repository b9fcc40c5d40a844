/*
 * Shows a shared tap-detail popup while a menu item is held down and hides it on release. On press
 * it moves the popup 60 units above the item, then picks a branch by MenuCommon.nowMenuType. Each
 * branch resolves a material or unit from master data, usually indexed by the item's
 * MenuItemUtility.id, writes its name and any drop place through AutoScaleLabel, and resizes the
 * Frame sprite around the measured Text label. Menu types with no branch, and branches whose guard
 * fails, still move the popup but leave its active state unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapItemDetail : MonoBehaviour
{
	
	/// <summary>
	/// NGUI calls this with true on touch down and false on release; a release always hides the
	/// popup, whatever the menu type.
	/// </summary>
	void OnPress (bool isPressed)
	{
		if (isPressed)
		{
			// 画像の高さの分ずらす
			Vector3 pos = this.gameObject.transform.localPosition;
			// This is set before any branch runs, so the branches that add MoveVec offset from
			// this raised position.
			pos.y += 60.0f;
			MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.localPosition = pos;
			
			
			// The branches are exclusive by menu type. Each repeats the same text-and-frame steps
			// and differs only in how the item is resolved.
			if( MenuCommon.nowMenuType == MenuCommon.MenuType.FusionDetail )
			{
				// Skips everything when the selected recipe's Id is 9999999; the popup is then
				// neither filled nor activated by this press.
				if( Menu_PartyScript.FusionRecipeList[Menu_PartyScript.SelectRecipeIndex].Id != 9999999 )
				{
					MainMenuScript.mainMenuScript.windowManager.tapDetailObject.SetActive( true );
					
					// The item's id is the slot index into the recipe's parallel MatKind and MatID
					// arrays, so it must be below their length.
					int findex = this.GetComponent<MenuItemUtility>().id;
					
					string nameString = string.Empty;
					string dropPlace = string.Empty;
					int matKind = Menu_PartyScript.FusionRecipeList[Menu_PartyScript.SelectRecipeIndex].MatKind[findex];
					int matId = Menu_PartyScript.FusionRecipeList[Menu_PartyScript.SelectRecipeIndex].MatID[findex];
					// Only MaterialObject supplies a drop place. A kind outside these four cases
					// leaves both strings empty, and the popup shows blank text.
					switch( (MasterData.RecipeItemKind)matKind )
					{
						case MasterData.RecipeItemKind.Character:
							// matId is a key into the master dictionary for its kind, so the same
							// number names a different item depending on matKind.
							nameString = MasterData.UnitCharacterData[matId].Name;
						break;
						case MasterData.RecipeItemKind.Weapon:
							nameString = MasterData.UnitWeaponData[matId].Name;
						break;
						case MasterData.RecipeItemKind.Ability:
							nameString = MasterData.UnitAbilityData[matId].Name;
						break;
						case MasterData.RecipeItemKind.MaterialObject:
							nameString = MasterData.UnitMaterialData[matId].Name;
							dropPlace = MasterData.UnitMaterialData[matId].DropPlace;
						break;
					}

					
					// Text and Frame are looked up by child name on each press, so the popup
					// object must keep children with exactly those names and the listed
					// components.
					UILabel tapDetailText = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Text" ).GetComponent<UILabel>();
					AutoScaleLabel tapAutoScale = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find("Text").GetComponent<AutoScaleLabel>();

					string detailText = nameString;
					if( !string.IsNullOrEmpty( dropPlace ) )
					{
						// Appends a line break, an NGUI colour tag, a heading line and the drop
						// place; materials without a drop place show only the name.
						detailText = detailText + string.Format( "\n[ffea00]【主な入手先】\n{0}", dropPlace );
					}
					// The text is set before measuring, so relativeSize below reflects the new
					// string.
					tapAutoScale.setString( detailText );
					
					
					// Rendered size is relative size times the label's scale: a relativeSize of
					// (5, 2) at scale 20 gives 100 by 40.
					float xsize = tapDetailText.relativeSize.x * tapDetailText.transform.localScale.x;
					float ysize = tapDetailText.relativeSize.y * tapDetailText.transform.localScale.y;
					
					UISprite tapDetailFrame = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Frame" ).GetComponent<UISprite>();
					Vector3 frameSize = tapDetailFrame.transform.localScale;
					// Pads the frame 70 wide and 30 high around the text, so 100 by 40 becomes a
					// 170 by 70 frame.
					frameSize.x = xsize + 70.0f;
					frameSize.y = ysize + 30.0f;
					tapDetailFrame.transform.localScale = frameSize;
	
				}
			}
			else if( MenuCommon.nowMenuType == MenuCommon.MenuType.AlchemyDetail )
			{
				// Same flow as FusionDetail, but it reads AlchemyRecipeList with the same
				// SelectRecipeIndex and the same 9999999 skip.
				if( Menu_PartyScript.AlchemyRecipeList[Menu_PartyScript.SelectRecipeIndex].Id != 9999999 )
				{
					MainMenuScript.mainMenuScript.windowManager.tapDetailObject.SetActive ( true );
					
					// findex indexes the alchemy recipe's MatKind and MatID arrays, so the pressed
					// slot must exist in this recipe.
					int findex = this.GetComponent<MenuItemUtility>().id;
					
					string nameString = string.Empty;
					string dropPlace = string.Empty;
					int matKind = Menu_PartyScript.AlchemyRecipeList[Menu_PartyScript.SelectRecipeIndex].MatKind[findex];
					int matId = Menu_PartyScript.AlchemyRecipeList[Menu_PartyScript.SelectRecipeIndex].MatID[findex];
					// Resolves the name exactly as the FusionDetail branch does; only materials
					// carry a drop place.
					switch( (MasterData.RecipeItemKind)matKind )
					{
					case MasterData.RecipeItemKind.Character:
						nameString = MasterData.UnitCharacterData[matId].Name;
						break;
					case MasterData.RecipeItemKind.Weapon:
						nameString = MasterData.UnitWeaponData[matId].Name;
						break;
					case MasterData.RecipeItemKind.Ability:
						nameString = MasterData.UnitAbilityData[matId].Name;
						break;
					case MasterData.RecipeItemKind.MaterialObject:
						nameString = MasterData.UnitMaterialData[matId].Name;
						dropPlace = MasterData.UnitMaterialData[matId].DropPlace;
						break;
					}
					
					
					UILabel tapDetailText = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Text" ).GetComponent<UILabel>();
					AutoScaleLabel tapAutoScale = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find("Text").GetComponent<AutoScaleLabel>();

					string detailText = nameString;
					if( !string.IsNullOrEmpty( dropPlace ) )
					{
						detailText = detailText + string.Format( "\n[ffea00]【主な入手先】\n{0}", dropPlace );
					}
					tapAutoScale.setString( detailText );
					
					
					float xsize = tapDetailText.relativeSize.x * tapDetailText.transform.localScale.x;
					float ysize = tapDetailText.relativeSize.y * tapDetailText.transform.localScale.y;
					
					UISprite tapDetailFrame = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Frame" ).GetComponent<UISprite>();
					Vector3 frameSize = tapDetailFrame.transform.localScale;
					frameSize.x = xsize + 70.0f;
					frameSize.y = ysize + 30.0f;
					tapDetailFrame.transform.localScale = frameSize;					
				}
			}
			else if( MenuCommon.nowMenuType == MenuCommon.MenuType.SkillFusionMain ) 
			{
				// Activated without any recipe check, unlike the fusion and alchemy branches.
				MainMenuScript.mainMenuScript.windowManager.tapDetailObject.SetActive ( true );

				// Shows one fixed material, the user default SkillFusionMaterialID, so the item's
				// id is not read here.
				string nameString = MasterData.UnitMaterialData[MasterData.UserDefaultData.SkillFusionMaterialID].Name;
				string dropPlace = MasterData.UnitMaterialData[MasterData.UserDefaultData.SkillFusionMaterialID].DropPlace;
				
				UILabel tapDetailText = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Text" ).GetComponent<UILabel>();
				AutoScaleLabel tapAutoScale = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find("Text").GetComponent<AutoScaleLabel>();

				string detailText = nameString;
				if( !string.IsNullOrEmpty( dropPlace ) )
				{
					detailText = detailText + string.Format( "\n[ffea00]【主な入手先】\n{0}", dropPlace );
				}
				tapAutoScale.setString( detailText );

				
				
				float xsize = tapDetailText.relativeSize.x * tapDetailText.transform.localScale.x;
				float ysize = tapDetailText.relativeSize.y * tapDetailText.transform.localScale.y;
				
				UISprite tapDetailFrame = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Frame" ).GetComponent<UISprite>();
				Vector3 frameSize = tapDetailFrame.transform.localScale;
				frameSize.x = xsize + 70.0f;
				frameSize.y = ysize + 30.0f;
				tapDetailFrame.transform.localScale = frameSize;					
			}
			else if( MenuCommon.nowMenuType == MenuCommon.MenuType.OverFusionMain ) 
			{
				MainMenuScript.mainMenuScript.windowManager.tapDetailObject.SetActive ( true );
				int findex = this.GetComponent<MenuItemUtility>().id;
				// OverFusionExecNum is 1-based: a value of 1 reads UnitOverFusionData[0], so it
				// must be at least 1. findex then picks the material slot of that row.
				int itemID = MasterData.UnitOverFusionData[Menu_PartyScript.OverFusionExecNum-1].Mat[findex];
				string nameString = MasterData.UnitMaterialData[itemID].Name;
				string dropPlace = MasterData.UnitMaterialData[itemID].DropPlace;
				
				UILabel tapDetailText = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Text" ).GetComponent<UILabel>();
				AutoScaleLabel tapAutoScale = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find("Text").GetComponent<AutoScaleLabel>();

				string detailText = nameString;
				if( !string.IsNullOrEmpty( dropPlace ) )
				{
					detailText = detailText + string.Format( "\n[ffea00]【主な入手先】\n{0}", dropPlace );
				}
				tapAutoScale.setString( detailText );

				
				
				float xsize = tapDetailText.relativeSize.x * tapDetailText.transform.localScale.x;
				float ysize = tapDetailText.relativeSize.y * tapDetailText.transform.localScale.y;
				
				UISprite tapDetailFrame = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Frame" ).GetComponent<UISprite>();
				Vector3 frameSize = tapDetailFrame.transform.localScale;
				frameSize.x = xsize + 70.0f;
				frameSize.y = ysize + 30.0f;
				tapDetailFrame.transform.localScale = frameSize;					
			}
			else if( MenuCommon.nowMenuType == MenuCommon.MenuType.PremiumSkillFusionMain ) 
			{
				MainMenuScript.mainMenuScript.windowManager.tapDetailObject.SetActive ( true );
				
				// The recipe row comes from the currently chosen FusionSkillID, and its Mat array
				// is indexed by slot.
				m_recipe_premium_skill recipe = MasterData.RecipePremiumSkillData[Menu_PartyScript.FusionSkillID];
				
				int findex = this.GetComponent<MenuItemUtility>().id;
				string nameString = string.Empty;
				string dropPlace = string.Empty;
				int itemID = recipe.Mat[findex];
				// Only material data is consulted, so every premium recipe slot is treated as a
				// material that may have a drop place.
				nameString = MasterData.UnitMaterialData[itemID].Name;
				dropPlace = MasterData.UnitMaterialData[itemID].DropPlace;
				
				UILabel tapDetailText = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Text" ).GetComponent<UILabel>();
				AutoScaleLabel tapAutoScale = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find("Text").GetComponent<AutoScaleLabel>();

				string detailText = nameString;
				if( !string.IsNullOrEmpty( dropPlace ) )
				{
					detailText = detailText + string.Format( "\n[ffea00]【主な入手先】\n{0}", dropPlace );
				}
				tapAutoScale.setString( detailText );

				
				float xsize = tapDetailText.relativeSize.x * tapDetailText.transform.localScale.x;
				float ysize = tapDetailText.relativeSize.y * tapDetailText.transform.localScale.y;
				
				UISprite tapDetailFrame = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Frame" ).GetComponent<UISprite>();
				Vector3 frameSize = tapDetailFrame.transform.localScale;
				frameSize.x = xsize + 70.0f;
				frameSize.y = ysize + 30.0f;
				tapDetailFrame.transform.localScale = frameSize;					
			}
			else if( MenuCommon.nowMenuType == MenuCommon.MenuType.MysticMain )
			{
				MainMenuScript.mainMenuScript.windowManager.tapDetailObject.SetActive ( true );
				
				int findex = this.GetComponent<MenuItemUtility>().id;
				int itemID ;
				// Slots below RosettaNum show the normal item and the rest show the high one. With
				// RosettaNum 3, slots 0 to 2 show IID_ROSETTA and slot 3 onward shows
				// IID_ROSETTA_HIGH.
				if( findex < Menu_Mystic.SelectAdditional.AdditionalData.RosettaNum )
				{
					itemID = Define.IID_ROSETTA;
				}
				else
				{
					itemID = Define.IID_ROSETTA_HIGH;
				}
				
				string nameString = MasterData.UnitMaterialData[itemID].Name;
				string dropPlace = MasterData.UnitMaterialData[itemID].DropPlace;
				
				UILabel tapDetailText = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Text" ).GetComponent<UILabel>();
				AutoScaleLabel tapAutoScale = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find("Text").GetComponent<AutoScaleLabel>();

				string detailText = nameString;
				if( !string.IsNullOrEmpty( dropPlace ) )
				{
					detailText = detailText + string.Format( "\n[ffea00]【主な入手先】\n{0}", dropPlace );
				}
				tapAutoScale.setString( detailText );

				
				float xsize = tapDetailText.relativeSize.x * tapDetailText.transform.localScale.x;
				float ysize = tapDetailText.relativeSize.y * tapDetailText.transform.localScale.y;
				
				UISprite tapDetailFrame = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Frame" ).GetComponent<UISprite>();
				Vector3 frameSize = tapDetailFrame.transform.localScale;
				frameSize.x = xsize + 70.0f;
				frameSize.y = ysize + 30.0f;
				tapDetailFrame.transform.localScale = frameSize;					
			}
			else if( MenuCommon.nowMenuType == MenuCommon.MenuType.MysticRecycle )
			{
				MainMenuScript.mainMenuScript.windowManager.tapDetailObject.SetActive ( true );
				
				int findex = this.GetComponent<MenuItemUtility>().id;
				// A findex other than 0, 1 or 2 keeps itemID 0 and MoveVec zero, so it looks up
				// material 0 with no extra shift.
				int itemID = 0;
				Vector3 MoveVec = Vector3.zero;

				if( findex == 0 )
				{
					itemID = Define.IID_RECYCLE;
				}
				else if( findex == 1 )
				{
					itemID = Define.IID_ROSETTA;
					// Slots 1 and 2 move the popup a further 85 right and 60 up from the raised
					// position; the shift is applied after the frame is sized.
					MoveVec = new Vector3(85, 60, 0);
				}
				else if( findex == 2 )
				{
					itemID = Define.IID_ROSETTA_HIGH;
					MoveVec = new Vector3(85, 60, 0);
				}
				
				string nameString = MasterData.UnitMaterialData[itemID].Name;
				string dropPlace = MasterData.UnitMaterialData[itemID].DropPlace;
				
				UILabel tapDetailText = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Text" ).GetComponent<UILabel>();
				AutoScaleLabel tapAutoScale = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find("Text").GetComponent<AutoScaleLabel>();

				string detailText = nameString;
				if( !string.IsNullOrEmpty( dropPlace ) )
				{
					detailText = detailText + string.Format( "\n[ffea00]【主な入手先】\n{0}", dropPlace );
				}
				tapAutoScale.setString( detailText );

				
				float xsize = tapDetailText.relativeSize.x * tapDetailText.transform.localScale.x;
				float ysize = tapDetailText.relativeSize.y * tapDetailText.transform.localScale.y;
				
				UISprite tapDetailFrame = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Frame" ).GetComponent<UISprite>();
				Vector3 frameSize = tapDetailFrame.transform.localScale;
				frameSize.x = xsize + 70.0f;
				frameSize.y = ysize + 30.0f;
				tapDetailFrame.transform.localScale = frameSize;	
				// Adds the per-slot shift chosen above; for slot 0 this adds zero.
				MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.localPosition += MoveVec;				
			}	
			else if( MenuCommon.nowMenuType == MenuCommon.MenuType.PlusFusionOverLimit )
			{	
				// 完成型必要素材リスト確認画面
				// 確認できていなければ見れないけど見れてるときの処理.
				m_unit_character targetUnit = null;
				
				int index = this.GetComponent<MenuItemUtility>().id;
				
				// Prefers the unit stored for this slot in the Menu_PartyScript instance's
				// PlusUpOverLimitMat list.
				if( Menu_PartyScript.MenuPartyScriptObject.GetComponent<Menu_PartyScript>().PlusUpOverLimitMat[index] != null )
				{
					// getUnitData supplies the character row whose name is shown.
					targetUnit = Menu_PartyScript.MenuPartyScriptObject.GetComponent<Menu_PartyScript>().PlusUpOverLimitMat[index].getUnitData();
				}
				else
				{
					// 本来はありえないけど.
					// 本来はありえないけど.
					// 本来はありえないけど.
					
					foreach( KeyValuePair<int, m_unit_character> pair in MasterData.UnitCharacterData ) 
					{
						// Falls back to the first character in UnitCharacterData's enumeration
						// order that is flagged IsPlusOverLimitMaterial; break stops at that first
						// match.
						if( pair.Value.IsPlusOverLimitMaterial )	// 接頭語真限凸素材
						{
							targetUnit = pair.Value;
							break;
						}
					}
				}
				
				// Only the unit name is shown here, with no drop place. When neither source yields
				// a unit, the popup is hidden instead.
				if( targetUnit != null )
				{
					MainMenuScript.mainMenuScript.windowManager.tapDetailObject.SetActive ( true );
					
					UILabel tapDetailText = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Text" ).GetComponent<UILabel>();
					AutoScaleLabel tapAutoScale = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find("Text").GetComponent<AutoScaleLabel>();
				
					// setString still runs before measuring, so the frame fits the name.
					tapAutoScale.setString( targetUnit.Name );
					
					float xsize = tapDetailText.relativeSize.x * tapDetailText.transform.localScale.x;
					float ysize = tapDetailText.relativeSize.y * tapDetailText.transform.localScale.y;
					
					UISprite tapDetailFrame = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Frame" ).GetComponent<UISprite>();
					Vector3 frameSize = tapDetailFrame.transform.localScale;
					frameSize.x = xsize + 70.0f;
					frameSize.y = ysize + 30.0f;
					tapDetailFrame.transform.localScale = frameSize;
				}
				else
				{
					// Hidden rather than left as is, so a press on an empty slot never shows stale
					// text from an earlier press.
					MainMenuScript.mainMenuScript.windowManager.tapDetailObject.SetActive ( false );
				}
			}
			else if( MenuCommon.nowMenuType == MenuCommon.MenuType.TransParamConfirm )
			{
				MainMenuScript.mainMenuScript.windowManager.tapDetailObject.SetActive ( true );
				
				Vector3 MoveVec = Vector3.zero;
				
				// Always shows the TradePrismID material, whichever item was pressed.
				int itemID = MasterData.FusionDefineData.TradePrismID;
				
				string nameString = MasterData.UnitMaterialData[itemID].Name;
				string dropPlace  = MasterData.UnitMaterialData[itemID].DropPlace;
				UILabel tapDetailText = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Text" ).GetComponent<UILabel>();
				AutoScaleLabel tapAutoScale = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find("Text").GetComponent<AutoScaleLabel>();

				string detailText = nameString;
				if( !string.IsNullOrEmpty( dropPlace ) )
				{
					detailText = detailText + string.Format( "\n[ffea00]【主な入手先】\n{0}", dropPlace );
				}
				tapAutoScale.setString( detailText );

				
				float xsize = tapDetailText.relativeSize.x * tapDetailText.transform.localScale.x;
				float ysize = tapDetailText.relativeSize.y * tapDetailText.transform.localScale.y;
				
				UISprite tapDetailFrame = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find( "Frame" ).GetComponent<UISprite>();
				Vector3 frameSize = tapDetailFrame.transform.localScale;
				frameSize.x = xsize + 70.0f;
				frameSize.y = ysize + 30.0f;
				tapDetailFrame.transform.localScale = frameSize;
				// MoveVec is never changed in this branch, so this line leaves the position as it
				// was set at the top.
				MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.localPosition += MoveVec;
            }
            else if( MenuCommon.nowMenuType == MenuCommon.MenuType.SkillFusionLvUpConfirm )
            {
                // When no matItemMaster is set, the popup is not activated, even though it was
                // already moved above.
                if (Menu_JobSkillLvUP.matItemMaster != null)
                {
                    MainMenuScript.mainMenuScript.windowManager.tapDetailObject.SetActive(true);

                    Vector3 MoveVec = Vector3.zero;

                    // Reads the name and drop place straight from the cached matItemMaster entry
                    // rather than through a master-data lookup by id.
                    string nameString = Menu_JobSkillLvUP.matItemMaster.Name;
                    string dropPlace = Menu_JobSkillLvUP.matItemMaster.DropPlace;
                    UILabel tapDetailText = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find("Text").GetComponent<UILabel>();
                    AutoScaleLabel tapAutoScale = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find("Text").GetComponent<AutoScaleLabel>();

                    string detailText = nameString;
                    if (!string.IsNullOrEmpty(dropPlace))
                    {
                        detailText = detailText + string.Format("\n[ffea00]【主な入手先】\n{0}", dropPlace);
                    }
                    tapAutoScale.setString(detailText);


                    float xsize = tapDetailText.relativeSize.x * tapDetailText.transform.localScale.x;
                    float ysize = tapDetailText.relativeSize.y * tapDetailText.transform.localScale.y;

                    UISprite tapDetailFrame = MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.Find("Frame").GetComponent<UISprite>();
                    Vector3 frameSize = tapDetailFrame.transform.localScale;
                    frameSize.x = xsize + 70.0f;
                    frameSize.y = ysize + 30.0f;
                    tapDetailFrame.transform.localScale = frameSize;
                    // MoveVec is zero here too, so the popup stays at the raised position.
                    MainMenuScript.mainMenuScript.windowManager.tapDetailObject.transform.localPosition += MoveVec;
                }
            }
		}
		else
		{
			MainMenuScript.mainMenuScript.windowManager.tapDetailObject.SetActive( false );
		}
	}
}
