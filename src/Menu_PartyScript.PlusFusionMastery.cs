/*
 * Builds the party-menu screens for three upgrades of the selected unit held in FusionTarget: plus
 * fusion with up to ten material slots, the over-limit step that raises the plus-fusion caps using
 * a fixed recipe, and the weapon mastery top and material screens. Each set method switches
 * category and UI through MainMenuScript and hides the other party panels with
 * allPartyMenuObjectDisable. Where the screen has materials, it rebuilds the icons from a
 * template, works out each stat's material count against master-data caps, and enables or greys
 * the execute button depending on gil and materials. The exec methods read what the set methods
 * stored (MaterialBox, plusUpOverLimitMat), send the material IDs through a newly spawned API
 * component with this menu as the callback, and the finish methods mask input and start a result
 * coroutine by name.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Menu_PartyScript : BodyMenuBase
{
	// プラスフュージョン.
	private void setPlusFusionMenu()
	{
		MainMenuScript.setSubCategoryName("プラスチョコボ", false);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI((MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity), MenuCommon.UI2.None);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[41]);
		// Other party panels are hidden first, then this panel is moved to the parent's origin and
		// activated, so only the plus-fusion panel stays visible.
		allPartyMenuObjectDisable();
		plusFusionMenuObject.transform.localPosition = Vector3.zero;
		plusFusionMenuObject.SetActive(true);

		// Icons from an earlier visit are destroyed before ten new ones are cloned below, so
		// repeated visits do not stack slots.
		clearPlusUpMaterialItem();

		m_unit_character target_unit = FusionTarget.getUnitData();

		// 素材の初期化
		if (MatInitFlag == false)
		{
			// MaterialBox is created only once, with keys 0 to 9 all null. Later visits skip this
			// block and keep the player's current selections, which is how the slots survive a
			// trip to the material picker and back.
			MatInitFlag = true;
			MaterialBox = new Dictionary<int, RecipeMaterial>();
			for (int i = 0; i < 10; i++) { MaterialBox.Add(i, null); }
		}
		// Read once before any drawing. It decides whether the after-columns appear and which
		// error text is shown.
		bool material_blank = isMaterialBoxBlank();

		// The template is switched on only while cloning and switched off again after the loop, so
		// the template object itself never shows.
		plusUpItemTemplate.SetActive(true);
		// 素材を展開.
		for (int i = 0; i < 10; i++)
		{
			GameObject item = Object.Instantiate(plusUpItemTemplate) as GameObject;
			item.transform.parent = plusUpItemsParent.transform;
			item.name = "Material" + i;
			// 通常素材は一行5体まで表示
			Vector3 base_pos = FusionMaterialItemBasePosition;
			// Five slots per row: slot 7 sits in column 7%5=2 and row 7/5=1, at
			// base.x+2*interval.x and base.y+1*interval.y.
			item.transform.localPosition = new Vector3(base_pos.x + FusionMaterialItemSetInterval.x*(i%5),
			                                           base_pos.y + FusionMaterialItemSetInterval.y*(i/5),
			                                           base_pos.z);
			// Assigning transform.parent keeps the world transform, so the local scale is reset to
			// the template's to avoid inheriting a scale change.
			item.transform.localScale = plusUpItemTemplate.transform.localScale;

			MenuItemUtility tmp = item.GetComponent<MenuItemUtility>();
			// The slot index is stored on the icon so a click can be mapped back to the matching
			// MaterialBox key.
			tmp.id = i;

			if (MaterialBox[i] != null)
			{
				item.transform.Find("Character").gameObject.SetActive(true);
				// 素材設定.
				item.transform.Find("Character").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
				// The sprite name pads the material's Gid to three digits; for example, Gid 7
				// gives "Menu_Job_007_0".
				item.transform.Find("Character").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", MaterialBox[i].CharacterData.getGid());
				item.transform.Find("NonSetting").gameObject.SetActive(false);
				// Filled slots get a frame chosen from the material's master ID. Empty slots use
				// the (0, 0) frame together with the NonSetting placeholder.
				item.transform.Find("Slot_RareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName(1, MaterialBox[i].CharacterData.getMasterID());
			}
			else
			{
				item.transform.Find("NonSetting").gameObject.SetActive(true);
				item.transform.Find("Character").gameObject.SetActive(false);
				item.transform.Find("Slot_RareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName(0, 0);
			}
			// The item icon child is hidden for every slot. This screen shows only character
			// materials.
			item.transform.Find("ItemIcon").gameObject.SetActive(false);

			item.SetActive(true);
		}
		plusUpItemTemplate.SetActive(false);

		// 選択キャラ.
		UISprite target_character = plusFusionMenuObject.transform.Find("PlusChokoboFusion/Memoria").GetComponent<UISprite>();
		target_character.atlas = AssetLoader.GetCharaAtlas();
		// The target portrait uses the same naming scheme as the material slots, built from the
		// target unit's Gid.
		target_character.spriteName = string.Format("Menu_Job_{0:D3}_0", target_unit.Gid);

		// ステータスの計算.
		int[] now_status = new int[]{ FusionTarget.Hp+FusionTarget.getStatus(u_character.Status.HP, u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION),
									 FusionTarget.Str+FusionTarget.getStatus(u_character.Status.STR, u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION), 
									 FusionTarget.Int+FusionTarget.getStatus(u_character.Status.INT, u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION), 
									 FusionTarget.Agi+FusionTarget.getStatus(u_character.Status.AGI, u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION), 
									 FusionTarget.Luk+FusionTarget.getStatus(u_character.Status.LUK, u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION) };
		// now_status (above) is the base stat plus the over-fusion and plus-fusion bonuses, and is
		// what the screen displays. support_status is only the plus-fusion part, which is the
		// value compared with the caps and divided by the per-material gain.
		int[] support_status = new int[]{ FusionTarget.getStatus(u_character.Status.HP, u_character.GetArea.PLUSFUSION),
										  FusionTarget.getStatus(u_character.Status.STR, u_character.GetArea.PLUSFUSION), 
										  FusionTarget.getStatus(u_character.Status.INT, u_character.GetArea.PLUSFUSION), 
										  FusionTarget.getStatus(u_character.Status.AGI, u_character.GetArea.PLUSFUSION), 
										  FusionTarget.getStatus(u_character.Status.LUK, u_character.GetArea.PLUSFUSION) };
		// Filled in below with the sum of the Plus values of every selected material, one entry
		// per stat in HP, STR, INT, AGI, LUK order.
		int[] up_status = new int[5];
		// 素材1あたりのステータスアップ量
		int[] up_num = new int[]{ MasterData.PlusFusionData.UpHp, MasterData.PlusFusionData.UpStr, MasterData.PlusFusionData.UpInt, MasterData.PlusFusionData.UpAgi, MasterData.PlusFusionData.UpLuk };
		// 上限ステータスアップまで余する素材数
		int[] max_chokobo_num = new int[5];
		// Caps come from the current over-limit level's row once PlusOverLimit is above zero, and
		// from the base plus-fusion data otherwise. The count uses integer division: a cap of 500
		// with a gain of 20 gives 25 materials. A gain of zero would throw DivideByZeroException.
		if(FusionTarget.PlusOverLimit>0){
			max_chokobo_num[0] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitHp / MasterData.PlusFusionData.UpHp;
			max_chokobo_num[1] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitStr / MasterData.PlusFusionData.UpStr;
			max_chokobo_num[2] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitInt / MasterData.PlusFusionData.UpInt;
			max_chokobo_num[3] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitAgi / MasterData.PlusFusionData.UpAgi;
			max_chokobo_num[4] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitLuk / MasterData.PlusFusionData.UpLuk;
		}else{
			max_chokobo_num[0] = MasterData.PlusFusionData.LimitHp / MasterData.PlusFusionData.UpHp;
			max_chokobo_num[1] = MasterData.PlusFusionData.LimitStr / MasterData.PlusFusionData.UpStr;
			max_chokobo_num[2] = MasterData.PlusFusionData.LimitInt / MasterData.PlusFusionData.UpInt;
			max_chokobo_num[3] = MasterData.PlusFusionData.LimitAgi / MasterData.PlusFusionData.UpAgi;
			max_chokobo_num[4] = MasterData.PlusFusionData.LimitLuk / MasterData.PlusFusionData.UpLuk;
		}
		// 最終的なステータス上限値
		int[] final_max_limit = new int[5];
		// These are the raw caps from the same source as max_chokobo_num. Only exact equality with
		// them produces a MAX label.
		if(FusionTarget.PlusOverLimit > 0){
			final_max_limit[0] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitHp;
			final_max_limit[1] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitStr;
			final_max_limit[2] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitInt;
			final_max_limit[3] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitAgi;
			final_max_limit[4] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitLuk;
		}else{
			final_max_limit[0] = MasterData.PlusFusionData.LimitHp;
			final_max_limit[1] = MasterData.PlusFusionData.LimitStr;
			final_max_limit[2] = MasterData.PlusFusionData.LimitInt;
			final_max_limit[3] = MasterData.PlusFusionData.LimitAgi;
			final_max_limit[4] = MasterData.PlusFusionData.LimitLuk;
		}
		
		// 選択されている素材チョコボ数.
		int material_use_num = 0;
		// All ten slots are visited and null slots are skipped. material_use_num counts the filled
		// slots and later sets the gil cost.
		foreach(KeyValuePair<int, RecipeMaterial> material_info in MaterialBox){
			if(material_info.Value != null){
				// The gain is read from each material's master unit data (its Plus fields), not
				// from the material unit's own fused stats.
				m_unit_character m_data = material_info.Value.CharacterData.getUnitData();

				up_status[0] += m_data.PlusHp;
				up_status[1] += m_data.PlusStr;
				up_status[2] += m_data.PlusInt;
				up_status[3] += m_data.PlusAgi;
				up_status[4] += m_data.PlusLuk;
				material_use_num++;
			}
		}

		// ステータス引き上げる.
		string green = "[4FE8FB]";
		// These are NGUI colour tags: a [RRGGBB] tag starts a colour and [-] returns to the
		// previous one.
		string yellow = "[FAD300]";
		string none = "[-]";
		for(int i=0;i<5;i++){
			// Status_1 to Status_5 line up with array indices 0 to 4, that is HP, STR, INT, AGI
			// and LUK.
			string path = string.Format("PlusChokoboFusion/Status_{0}/", (i+1));
			GameObject status_arrow = plusFusionMenuObject.transform.Find(path+"Arrow").gameObject;
			UILabel before_number = plusFusionMenuObject.transform.Find(path+"Text_ChokoboNum_Before").GetComponent<UILabel>();
			UILabel before_status = plusFusionMenuObject.transform.Find(path+"Text_TotalStatus_Before").GetComponent<UILabel>();
			UILabel after_number = plusFusionMenuObject.transform.Find(path+"Text_ChokoboNum_After").GetComponent<UILabel>();
			UILabel after_status = plusFusionMenuObject.transform.Find(path+"Text_TotalStatus_After").GetComponent<UILabel>();
			
			string before_number_str = string.Empty;
			// At the cap the label reads MAX. Otherwise it shows materials used so far, rounded
			// up, over the maximum count. For example, a bonus of 45 with a gain of 20 gives
			// ceil(2.25)=3, shown as "3/25".
			if(support_status[i] == final_max_limit[i]){
				before_number_str = string.Format("{0}MAX{1}", yellow, none);
			}else{
				int can_up_num = Mathf.CeilToInt((float)support_status[i]/(float)up_num[i]);
				before_number_str = string.Format("{0}/{1}", can_up_num, max_chokobo_num[i]);
			}
			before_number.text = before_number_str;
			before_status.text = string.Format("{0}", now_status[i]);
			

			// The after-columns are shown only when at least one slot holds a material. Otherwise
			// they and the arrow are hidden in the else branch.
			if(material_blank == false){
				
				after_number.gameObject.SetActive(true);
				after_status.gameObject.SetActive(true);


				// 画像を表示するかしないか.
				int result_support_status = support_status[i]+up_status[i];
				string after_number_str = string.Empty;
				string after_status_str = string.Empty;
				// When this stat gains something, the arrow shows and the after values are green.
				// For example, 45 plus 40 with a gain of 20 gives ceil(4.25)=5, shown as green
				// "5/25", and the status becomes now_status plus 40.
				if(up_status[i] > 0){
					// 副因子分のステータスがある.
					status_arrow.SetActive(true);

					if(result_support_status == final_max_limit[i]){
						// これ以上副因子分が変化しない.
						after_number_str = string.Format("{0}MAX{1}", green, none);
					}else{
						int can_up_num = Mathf.CeilToInt((float)result_support_status/(float)up_num[i]);
						after_number_str = string.Format("{0}{1}{2}/{3}", green, can_up_num, none, max_chokobo_num[i]);
					}
					after_status_str = string.Format("{0}{1}{2}", green, now_status[i]+up_status[i], none);
				}else{
					// 変更なし.
					status_arrow.SetActive(false);

					// With no gain for this stat, the after-column repeats the before format,
					// including the yellow MAX, and has no arrow.
					if(result_support_status == final_max_limit[i]){
						after_number_str = string.Format("{0}MAX{1}", yellow, none);
					}else{
						int can_up_num = Mathf.CeilToInt((float)result_support_status/(float)up_num[i]);
						after_number_str = string.Format("{0}/{1}", can_up_num, max_chokobo_num[i]);
					}
					after_status_str = string.Format("{0}", now_status[i]+up_status[i]);
				}
				after_number.text = after_number_str;
				after_status.text = after_status_str;
			}else{
				// 素材未設定.
				status_arrow.SetActive(false);
				// With no materials set there is nothing to project, so both after labels are
				// hidden.
				after_number.gameObject.SetActive(false);
				after_status.gameObject.SetActive(false);
			}
		}

		// The cost scales with filled slots. Three materials at a per-material cost of 1000 gives
		// 3000, and an empty box costs 0.
		int fusion_gil_num = MasterData.PlusFusionData.Gil*material_use_num;
		plusFusionMenuObject.transform.Find("Window/Gil/Num").GetComponent<UILabel>().text = fusion_gil_num.ToString();

		// The gil check comes first, so a gil shortfall hides the missing-materials message. The
		// button is blocked in two ways: its collider is turned off and its window is greyed.
		if(MenuCommon.UserPoint.Gil < fusion_gil_num){
			// ギルが足りません.
			plusFusionMenuObject.transform.Find("ErrorText").gameObject.SetActive(true);
			plusFusionMenuObject.transform.Find("ErrorText").GetComponent<UILabel>().text = "ギルが足りません";
			plusFusionMenuObject.transform.Find("OverFusionButton").GetComponent<BoxCollider>().enabled = false;
			plusFusionMenuObject.transform.Find("OverFusionButton/Window").GetComponent<UISprite>().color = Color.gray;
		}else if(material_blank == true){
			plusFusionMenuObject.transform.Find("ErrorText").gameObject.SetActive(true);
			plusFusionMenuObject.transform.Find("ErrorText").GetComponent<UILabel>().text = "素材が設定されていません";
			plusFusionMenuObject.transform.Find("OverFusionButton").GetComponent<BoxCollider>().enabled = false;
			plusFusionMenuObject.transform.Find("OverFusionButton/Window").GetComponent<UISprite>().color = Color.gray;
		}else{
			plusFusionMenuObject.transform.Find("ErrorText").gameObject.SetActive(false);
			plusFusionMenuObject.transform.Find("OverFusionButton").GetComponent<BoxCollider>().enabled = true;
			plusFusionMenuObject.transform.Find("OverFusionButton/Window").GetComponent<UISprite>().color = Color.white;
		}

		// The scroll is reset after the panel is rebuilt.
		scrollReset();
	}

	// プラスフュージョン画面TOPに表示する素材リスト用オブジェクトを削除.
	private void clearPlusUpMaterialItem()
	{
		// Children are walked from last to first while destroying. Unity's Destroy takes effect at
		// the end of the frame, so the destroyed objects still exist until then.
		int count = plusUpItemsParent.transform.childCount;
		for (int i = count - 1; i >= 0; i--) {
			Object.Destroy(plusUpItemsParent.transform.GetChild(i).gameObject);
		}
	}

	// プラスフュージョン実行.
	private void execPlusFusion()
	{
		// UI.None removes the menu chrome while the request is pending, and the shared SE plays on
		// confirm.
		MainMenuScript.closeMenuWindow();
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI((MenuCommon.UI.None), MenuCommon.UI2.None);
		SoundDrv.PlaySe("se1001");

		allPartyMenuObjectDisable();

		// フュージョン成功時に出す画像を切り替える.
		FAResult_Script.ResultType = FAResult_Script.FAResultType.PlusFusion;

		// Only filled slots whose material has IsCharacter set contribute their unit Id. The order
		// follows the dictionary enumeration of MaterialBox.
		List<string> materials = new List<string>();
		foreach(KeyValuePair<int, RecipeMaterial> material_info in MaterialBox){
			if(material_info.Value != null){
				if(material_info.Value.IsCharacter == true){
					materials.Add(material_info.Value.CharacterData.Id);
				}
			}
		}

		// A fresh GameObject holding the Character_plusfusion component is created for each
		// request. startFusion gets the target Id, the material Ids and this menu.
		GameObject fusion_api_gameobj = new GameObject("plus_fusion_apiobj");
		Character_plusfusion fusion_api_script = fusion_api_gameobj.AddComponent<Character_plusfusion>();
		fusion_api_script.startFusion(FusionTarget.Id, materials, this);
	}

	public void finishPlusFusionServer()
	{
		// Input is masked before the result step. The coroutine is started by its string name, so
		// renaming that method breaks this call without a compile error.
		MainMenuScript.dispMenuInputMaskAlpha();
		StartCoroutine("loadTexture_PlusFusion");
	}


	// シークレットチョコボ.
	private void setPlusFusionOverLimitMenu()
	{
		// This screen sets up the step that raises the target's plus-fusion caps to the next
		// over-limit level. The recipe for that level is read from index PlusOverLimit+1.
		MainMenuScript.setSubCategoryName("マスターチョコボ", false);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI((MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity), MenuCommon.UI2.None);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[52]);
		allPartyMenuObjectDisable();
		plusUpOverLimitObject.transform.localPosition = Vector3.zero;
		plusUpOverLimitObject.SetActive(true);

		// ターゲット
		m_unit_character target_unit = FusionTarget.getUnitData();

		// Recipe.
		m_unit_plus_fusion_overlimit next_fusion_info = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit+1];

		// Here material_blank starts true and turns false as soon as any recipe material cannot be
		// found. So true means every material is available, the opposite sense from
		// setPlusFusionMenu.
		bool material_blank = true;
		// 素材所持のチェック.
		if(plusUpOverLimitMat == null){
			plusUpOverLimitMat = new List<u_character>();
		}
		// The list is rebuilt on every visit with one entry per recipe material, in recipe order,
		// so index i always matches icon i below.
		plusUpOverLimitMat.Clear();
		// For each master ID in the recipe, the first owned unit with that master ID that is not a
		// favourite and not already picked is taken. Because of the Contains check, a recipe
		// listing the same ID twice needs two distinct owned units. Which unit is picked depends
		// on PossData's enumeration order.
		foreach(int mat_id in next_fusion_info.Material){
			bool check_possession = false;
			foreach(KeyValuePair<string, u_character> poss_unit in MenuCommon.UserUnit.PossData){
				if (!plusUpOverLimitMat.Contains(poss_unit.Value)) {
					// お気に入りは素材表示に出さない
					m_unit_character m_data = poss_unit.Value.getUnitData();
					if(m_data.Id == mat_id && poss_unit.Value.Favorite == false){
						// マスターIDが一致する未使用チョコボを発見.
						check_possession = true;
						plusUpOverLimitMat.Add(poss_unit.Value);
						break;
					}
				}
			}

			// A missing material gets a null placeholder so the indices stay aligned with the
			// icons, and it marks the recipe as incomplete.
			if(check_possession == false){
				material_blank = false;
				plusUpOverLimitMat.Add(null);
			}
		}

		// 素材用のテンプレート取り出し.
		GameObject material_template = plusUpOverLimitObject.transform.Find("MaterialTemplate").gameObject;
		// Old material icons under this node are destroyed before the recipe icons are cloned
		// again.
		Transform parent_node = plusUpOverLimitObject.transform.Find("Materials");

		// 親の子を取り出してデストロイ.
		int child_num = parent_node.childCount;
		for (int i = child_num - 1; i >= 0; i--) {
			Object.Destroy(parent_node.GetChild(i).gameObject);
		}

		// Recipe icons go in a single row from the template's position, spaced by the horizontal
		// slot interval.
		for (int i = 0; i < next_fusion_info.Material.Count; i++) {
			GameObject item = Object.Instantiate(material_template) as GameObject;
			item.transform.parent = parent_node;
			item.transform.localPosition = new Vector3(material_template.transform.localPosition.x + FusionMaterialItemSetInterval.x*i,
			                                           material_template.transform.localPosition.y,
			                                           material_template.transform.localPosition.z);
			// Unlike the plus-fusion slots, these clones are forced to unit scale.
			item.transform.localScale = Vector3.one;


			// マテリアルの表示.
			m_unit_character mat_data = MasterData.UnitCharacterData[next_fusion_info.Material[i]];
			// Icons show the recipe's master character for each slot, whether or not the player
			// owns one. Missing ones are greyed on the next line.
			UISprite mat_icon = item.transform.Find("Character").GetComponent<UISprite>();
			mat_icon.atlas = AssetLoader.GetCharaAtlas();
			mat_icon.spriteName = MenuCommon.GetIconSprName(1, next_fusion_info.Material[i]);
			// 素材が足りないものはグレー
			mat_icon.color = plusUpOverLimitMat[i]==null ? Color.gray : Color.white;
			
			// The slot index lets a click be mapped back to plusUpOverLimitMat and the recipe
			// entry.
			MenuItemUtility tmp = item.GetComponent<MenuItemUtility>();
			tmp.id = i;
			item.SetActive(true);
		}
		// The template is hidden after cloning so that only the recipe icons show.
		material_template.SetActive(false);


		// ステータスの計算(現在のステータスと上限を表示). 

		// 選択キャラ.
		UISprite target_character = plusUpOverLimitObject.transform.Find("PlusChokoboFusion/Before/Memoria").GetComponent<UISprite>();
		// The before and after portraits both use the target's Gid sprite. Only the numbers differ
		// between the two sides.
		target_character.atlas = AssetLoader.GetCharaAtlas();
		target_character.spriteName = string.Format("Menu_Job_{0:D3}_0", target_unit.Gid);

		// フュージョン後キャラ.
		UISprite fusion_disp_character = plusUpOverLimitObject.transform.Find("PlusChokoboFusion/After/Memoria").GetComponent<UISprite>();
		fusion_disp_character.atlas = AssetLoader.GetCharaAtlas();
		fusion_disp_character.spriteName = string.Format("Menu_Job_{0:D3}_0", target_unit.Gid);

		// This is only the plus-fusion part of each stat, the same measure setPlusFusionMenu
		// compares with the caps.
		int[] support_status = new int[]{ FusionTarget.getStatus(u_character.Status.HP, u_character.GetArea.PLUSFUSION),
										  FusionTarget.getStatus(u_character.Status.STR, u_character.GetArea.PLUSFUSION), 
										  FusionTarget.getStatus(u_character.Status.INT, u_character.GetArea.PLUSFUSION), 
										  FusionTarget.getStatus(u_character.Status.AGI, u_character.GetArea.PLUSFUSION), 
										  FusionTarget.getStatus(u_character.Status.LUK, u_character.GetArea.PLUSFUSION)};
		int[] up_num = new int[]{ MasterData.PlusFusionData.UpHp, MasterData.PlusFusionData.UpStr, MasterData.PlusFusionData.UpInt, MasterData.PlusFusionData.UpAgi, MasterData.PlusFusionData.UpLuk };
		// 上限ステータスアップまで余する素材数
		int[] max_chokobo_num = new int[5];
		// next_limit holds the material counts for the next level (cap divided by gain), while
		// max_limit holds raw caps for the current level.
		int[] next_limit = new int[5];
		int[] max_limit = new int[5];
		// 現在の上限状態.
		if(FusionTarget.PlusOverLimit == 0){
			// At level 0 the base plus-fusion caps apply; once the cap has been raised, the
			// current over-limit row applies. In both cases the count is the cap divided by the
			// base per-material gain.
			max_chokobo_num[0] = MasterData.PlusFusionData.LimitHp / MasterData.PlusFusionData.UpHp;
			max_chokobo_num[1] = MasterData.PlusFusionData.LimitStr / MasterData.PlusFusionData.UpStr;
			max_chokobo_num[2] = MasterData.PlusFusionData.LimitInt / MasterData.PlusFusionData.UpInt;
			max_chokobo_num[3] = MasterData.PlusFusionData.LimitAgi / MasterData.PlusFusionData.UpAgi;
			max_chokobo_num[4] = MasterData.PlusFusionData.LimitLuk / MasterData.PlusFusionData.UpLuk;
			// 最大ステータス上限値.
			max_limit[0] = MasterData.PlusFusionData.LimitHp;
			max_limit[1] = MasterData.PlusFusionData.LimitStr;
			max_limit[2] = MasterData.PlusFusionData.LimitInt;
			max_limit[3] = MasterData.PlusFusionData.LimitAgi;
			max_limit[4] = MasterData.PlusFusionData.LimitLuk;
		}else{
			// 上限開放を行っている(overlimit)
			max_chokobo_num[0] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitHp / MasterData.PlusFusionData.UpHp;
			max_chokobo_num[1] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitStr / MasterData.PlusFusionData.UpStr;
			max_chokobo_num[2] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitInt / MasterData.PlusFusionData.UpInt;
			max_chokobo_num[3] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitAgi / MasterData.PlusFusionData.UpAgi;
			max_chokobo_num[4] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitLuk / MasterData.PlusFusionData.UpLuk;
			// 最大ステータス上限値.
			max_limit[0] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitHp;
			max_limit[1] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitStr;
			max_limit[2] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitInt;
			max_limit[3] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitAgi;
			max_limit[4] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit].LimitLuk;
		}
		// 更新する上限状態.
		next_limit[0] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit+1].LimitHp / MasterData.PlusFusionData.UpHp;
		next_limit[1] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit+1].LimitStr / MasterData.PlusFusionData.UpStr;
		next_limit[2] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit+1].LimitInt / MasterData.PlusFusionData.UpInt;
		next_limit[3] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit+1].LimitAgi / MasterData.PlusFusionData.UpAgi;
		next_limit[4] = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit+1].LimitLuk / MasterData.PlusFusionData.UpLuk;

		// ステータス引き上げる.
		string green = "[4FE8FB]";
		string yellow = "[FAD300]";
		string none = "[-]";

		// The LimitNum labels show the HP count only (index 0), as the summary of the current and
		// next material limits.
		UILabel before_limit_number = plusUpOverLimitObject.transform.Find("PlusChokoboFusion/Before/LimitNum").GetComponent<UILabel>();
		before_limit_number.text = max_chokobo_num[0].ToString();
		UILabel after_limit_number = plusUpOverLimitObject.transform.Find("PlusChokoboFusion/After/LimitNum").GetComponent<UILabel>();
		after_limit_number.text = string.Format("{0}{1}{2}", green, next_limit[0], none);
		for(int i=0;i<5;i++){
			string path = string.Format("PlusChokoboFusion/Before/Status_{0}/", (i+1));
			UILabel before_number = plusUpOverLimitObject.transform.Find(path+"Text_ChokoboNum").GetComponent<UILabel>();
			
			string before_number_str = string.Empty;
			// The before side follows the plus-fusion rule: MAX only on an exact match with the
			// current cap, otherwise the rounded-up count over the current maximum.
			if(support_status[i] == max_limit[i]){
				before_number_str = string.Format("{0}MAX{1}", yellow, none);
			}else{
				int can_up_num = Mathf.CeilToInt((float)support_status[i]/(float)up_num[i]);
				before_number_str = string.Format("{0}/{1}", can_up_num, max_chokobo_num[i]);
			}
			before_number.text = before_number_str;
			
			string after_path = string.Format("PlusChokoboFusion/After/Status_{0}/", (i+1));
			UILabel after_number = plusUpOverLimitObject.transform.Find(after_path+"Text_ChokoboNum").GetComponent<UILabel>();
			// The after side always shows the unchanged count over the green next-level maximum,
			// with no MAX case. For example, 45 with a gain of 20 and a next count of 50 gives
			// "3/50".
			after_number.text = string.Format("{0}/{1}{2}{3}", Mathf.CeilToInt((float)support_status[i]/(float)up_num[i]), green, next_limit[i], none);
		}

		// The cost here is a flat amount from the next level's row and does not depend on how many
		// materials there are.
		int fusion_gil_num = MasterData.PlusFusionOverLimitData[FusionTarget.PlusOverLimit+1].Gil;
		plusUpOverLimitObject.transform.Find("Window/Gil/Num").GetComponent<UILabel>().text = fusion_gil_num.ToString();

		// Gil is checked before materials, so a gil shortfall hides the shortage message. The
		// button is blocked in both cases.
		if(MenuCommon.UserPoint.Gil < fusion_gil_num){
			plusUpOverLimitObject.transform.Find("ErrorText").gameObject.SetActive(true);
			plusUpOverLimitObject.transform.Find("ErrorText").GetComponent<UILabel>().text = "ギルが足りません";
			plusUpOverLimitObject.transform.Find("OverFusionButton").GetComponent<BoxCollider>().enabled = false;
			plusUpOverLimitObject.transform.Find("OverFusionButton/Window").GetComponent<UISprite>().color = Color.gray;
		}else if(material_blank == false){
			plusUpOverLimitObject.transform.Find("ErrorText").gameObject.SetActive(true);
			plusUpOverLimitObject.transform.Find("ErrorText").GetComponent<UILabel>().text = "素材が不足しています";
			plusUpOverLimitObject.transform.Find("OverFusionButton").GetComponent<BoxCollider>().enabled = false;
			plusUpOverLimitObject.transform.Find("OverFusionButton/Window").GetComponent<UISprite>().color = Color.gray;
		}else{
			plusUpOverLimitObject.transform.Find("ErrorText").gameObject.SetActive(false);
			plusUpOverLimitObject.transform.Find("OverFusionButton").GetComponent<BoxCollider>().enabled = true;
			plusUpOverLimitObject.transform.Find("OverFusionButton/Window").GetComponent<UISprite>().color = Color.white;
		}

		scrollReset();
	}
	
	// シークレットフュージョン実行.
	private void execPlusFusionOverLimit()
	{
		// Confirmation mirrors execPlusFusion: the window closes, chrome is hidden and the SE
		// plays.
		MainMenuScript.closeMenuWindow();
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI((MenuCommon.UI.None), MenuCommon.UI2.None);
		SoundDrv.PlaySe("se1001");
		allPartyMenuObjectDisable();

		// フュージョン成功時に出す画像を切り替える.
		FAResult_Script.ResultType = FAResult_Script.FAResultType.PlusFusionOverLimit;

		List<string> materials = new List<string>();
		// Every entry is dereferenced, so all must be non-null. setPlusFusionOverLimitMenu enables
		// the button only when no recipe material is missing; a null entry here would throw
		// NullReferenceException.
		foreach(u_character material in plusUpOverLimitMat){
			materials.Add(material.Id);
		}

		// A separate API object is created for each request, this time with the
		// Character_plusoverlimit component.
		GameObject fusion_api_gameobj = new GameObject("plus_overlimit_apiobj");
		Character_plusoverlimit fusion_api_script = fusion_api_gameobj.AddComponent<Character_plusoverlimit>();
		fusion_api_script.startFusion(FusionTarget.Id, materials, this);
	}

	public void finishPlusFusionOverLimitServer()
	{
		// Input is masked, then the over-limit result coroutine is started by its string name.
		MainMenuScript.dispMenuInputMaskAlpha();
		StartCoroutine("loadTexture_PlusFusionOverLimit");
	}

    // ウェポンマスタリー.
    private void setWeaponMasteryTopMenu()
    {
        // サブカテゴリを設定
        MainMenuScript.setSubCategoryName("ウェポンマスタリー", false);

        // カテゴリ選択を設定
        MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
        // サブカテゴリ選択 & リターンボタン & サムネイル選択 & スクロールバー表示.
        MainMenuScript.setUI((MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.SelectThumbnail | MenuCommon.UI.ScrollActivity), MenuCommon.UI2.None);
        // The activity text for this screen comes from entry 58 of the shared dictionary.
        MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[58]);

        // もう一度全てのウィンドウを元の位置に戻す(課題2).
        allPartyMenuObjectDisable();

        // ウェポンマスティー画面を表示.
        this.weaponMasteryTop.transform.localPosition = Vector3.zero;
        // The component's object is activated before Initialize receives the target unit.
        this.weaponMasteryTop.gameObject.SetActive(true);
        this.weaponMasteryTop.Initialize(FusionTarget);

        // スクロールをリセット.
        scrollReset();
    }

    // ウェポンマスタリー素材選択画面.
    private void setWeaponMasteryMaterialMenu(object gilgamesh_data_obj)
    {
        // The argument is cast with as. Anything other than a u_gilgamesh becomes null and throws
        // on the next line.
        u_gilgamesh gilgamesh_data = gilgamesh_data_obj as u_gilgamesh;

        // サブカテゴリを設定
        string header_text = string.Empty;
        // Below LerningMax the header reads as learning the weapon type; at or above it the header
        // reads as raising proficiency. Both index WeaponTypeStr by the entry's Weapon value.
        if (gilgamesh_data.Lerning < MasterData.GilgameshDefineData.LerningMax) {
            // 習得段階
            header_text = string.Format("【{0}】の習得", Define.WeaponTypeStr[gilgamesh_data.Weapon]);
        } else {
            // 精通段階
            header_text = string.Format("【{0}】の熟練度アップ", Define.WeaponTypeStr[gilgamesh_data.Weapon]);
        }
        MainMenuScript.setSubCategoryName(header_text, false);

        // カテゴリ選択を設定
        MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
        // サブカテゴリ選択 & リターンボタン & サムネイル選択 & スクロールバー表示.
        MainMenuScript.setUI((MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.SelectThumbnail | MenuCommon.UI.ScrollActivity), MenuCommon.UI2.None);
        // The activity text for this screen comes from entry 59, separate from the top screen's.
        MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[59]);

        // もう一度全てのウィンドウを元の位置に戻す(課題2).
        allPartyMenuObjectDisable();

        // ウェポンマスティー素材設定画面を表示.
        this.weaponMasteryMaterial.transform.localPosition = Vector3.zero;
        this.weaponMasteryMaterial.gameObject.SetActive(true);
        // The material screen is set up for one weapon type of the current target. Choosing and
        // sending the materials are left to that component.
        this.weaponMasteryMaterial.Initialize(gilgamesh_data.Weapon, FusionTarget);
    }

}
