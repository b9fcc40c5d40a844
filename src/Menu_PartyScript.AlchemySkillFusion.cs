/*
 * Runs the party menu's alchemy, recycle preview and skill fusion screens. The exec methods
 * collect material IDs from MaterialBox or from the fusion selections and record the target's
 * identity before any change. They then switch the menu to its execution state and hand the
 * request to a component on a newly created GameObject. finishAlchemyServer and
 * failureAlchemyServer are public entry points: one starts a result coroutine by name, the other
 * returns to the party top. The disp methods build preview units and open the item detail window.
 * setSkillFusionRecipeList builds the rows and clears MatInitFlag, so setSkillFusionMenu
 * auto-picks a fusion material only once; fusionInfoUpdate and the cursor methods page through the
 * chosen skill's text.
 */
using System.Collections.Generic;


/// <summary>
/// メニューボディ部分[パーティ]スクリプト.
/// </summary>
public partial class Menu_PartyScript : BodyMenuBase
{
    //素材アイコンの種別
    private const int MaterialIconKind = 9;

    /// <summary>
    /// 錬成アイテムをクリア
    /// </summary>
    private void clearAlchemyMaterialItem()
    {
        // Removes every clone under alchemyItemsParent. Unity's Object.Destroy is deferred to the
        // end of the frame, so the children stay counted until then. The count is read once and
        // each index is visited from the last down.
        int childNum = alchemyItemsParent.transform.childCount;

        for (int i = childNum - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(alchemyItemsParent.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 錬成実行
    /// </summary>
    private void execAlchemy()
    {
        // Resets the shared menu chrome before the execution panel appears: any open window is
        // closed, the category is forced to Party, and setUI gets None for both flag sets.
        MainMenuScript.closeMenuWindow();
        MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
        MainMenuScript.setUI(MenuCommon.UI.None, MenuCommon.UI2.None);
        SoundDrv.PlaySe("se1001");

        // execAlchemyObject is enabled after allPartyMenuObjectDisable, so that call cannot switch
        // it back off, and it is placed at its parent's local origin.
        allPartyMenuObjectDisable();
        execAlchemyObject.transform.localPosition = UnityEngine.Vector3.zero;
        execAlchemyObject.SetActive(true);

        MainMenuScript.dispMenuInputMask();

        // IsSpecialAlchemy picks the request. The special path sends a recipe plus character and
        // item materials; the normal path sends only item materials for the same AlchemyTarget.
        if (IsSpecialAlchemy)
        {
            //レシピ
            m_recipe_alchemy recipe = AlchemyRecipeList[SelectRecipeIndex];
            //キャラ素材
            List<string> charas = new List<string>();
            //アイテム素材
            List<string> items = new List<string>();
            // Null slots are skipped. IsCharacter is checked first, so a slot flagged as both a
            // character and an item goes only to charas. The ID order in each list follows the
            // dictionary's enumeration.
            foreach (KeyValuePair<int, RecipeMaterial>  c in  MaterialBox)
            {
                if (c.Value != null)
                {
                    if (c.Value.IsCharacter)
                    {
                        charas.Add(c.Value.CharacterData.Id);
                    }
                    else if (c.Value.IsItem)
                    {
                        items.Add(c.Value.ItemData.Id);
                    }
                }
            }
            //錬成前の素材情報を保持しておく
            OldAlchemyTarget = new u_item();
            OldAlchemyTarget.Iid  = AlchemyTarget.Iid;
            OldAlchemyTarget.Kind = AlchemyTarget.Kind;

            //錬成実行
            var alch_obj = new UnityEngine.GameObject("item_spalchemy_apiobj");
            var alch = alch_obj.AddComponent<Item_spalchemy>();
            alch.startSpAlchemy(recipe.Id, AlchemyTarget.Id, charas, items, true);

        }
        else
        {
            //アイテム素材
            List<string> items = new List<string>();
            // Character materials are ignored on this path; only non-null item slots contribute
            // IDs.
            foreach(KeyValuePair<int, RecipeMaterial> d in  MaterialBox)
            {
                if ((d.Value != null) && (d.Value.IsItem))
                {
                    items.Add(d.Value.ItemData.Id);
                }
            }
            //錬成前の素材情報を保持しておく
            OldAlchemyTarget = new u_item();
            OldAlchemyTarget.Iid  = AlchemyTarget.Iid;
            OldAlchemyTarget.Kind = AlchemyTarget.Kind;

            //錬成実行
            var alch_obj = new UnityEngine.GameObject("item_alchemy_apiobj");
            var alch = alch_obj.AddComponent<Item_alchemy>();
            alch.startAlchemy(AlchemyTarget.Id, items);
        }


        // scrollReset runs right after the request is started, without waiting for any result.
        scrollReset();
    }

    /// <summary>
    /// 錬成実行(ストック)
    /// </summary>
    private void execAlchemy_Stock()
    {
        // Performs the same screen switch as execAlchemy, but always starts a special alchemy,
        // here against AlchemyTargetStock.
        MainMenuScript.closeMenuWindow();
        MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
        MainMenuScript.setUI(MenuCommon.UI.None, MenuCommon.UI2.None);
        SoundDrv.PlaySe("se1001");

        allPartyMenuObjectDisable();
        execAlchemyObject.transform.localPosition = UnityEngine.Vector3.zero;
        execAlchemyObject.SetActive(true);

        MainMenuScript.dispMenuInputMask();

        //レシピ
        m_recipe_alchemy recipe = AlchemyRecipeList[SelectRecipeIndex];
        //キャラ素材
        List<string> charas = new List<string>();
        //アイテム素材
        List<string> items = new List<string>();
        // Collects materials exactly as the special branch of execAlchemy does: null slots are
        // skipped, and the character flag is tested before the item flag.
        foreach (KeyValuePair<int, RecipeMaterial> c in  MaterialBox)
        {
            if (c.Value != null)
            {
                if (c.Value.IsCharacter)
                {
                    charas.Add(c.Value.CharacterData.Id);
                }
                else if (c.Value.IsItem)
                {
                    items.Add(c.Value.ItemData.Id);
                }
            }
        }

        //錬成前の素材情報を保持しておく
        OldAlchemyTargetStock = new u_stock();
        OldAlchemyTargetStock.Iid = AlchemyTargetStock.Iid;

        //錬成実行
        var alch_obj = new UnityEngine.GameObject("item_spalchemy_apiobj");
        var alch = alch_obj.AddComponent<Item_spalchemy>();
        // false marks this as the stock call; the special item path of execAlchemy passes true to
        // the same component method.
        alch.startSpAlchemy(recipe.Id, AlchemyTargetStock.Id, charas, items, false);

        scrollReset();
    }

    /// <summary>
    /// 錬成を失敗した際のサーバ処理です.
    /// </summary>
    public static void failureAlchemyServer()
    {
        // Static, so callers need no instance. It reopens this menu's setPartyTopMenu with a null
        // argument through the static MenuPartyScriptObject.
        MainMenuScript.closeMenuWindow();

        //メニュートップに戻す
        MainMenuScript.changeBodyMenu(
            "Menu_Party",
            MenuPartyScriptObject,
            "setPartyTopMenu",
            null, true, true, false, false);
    }

    // The OK of a refused fusion's or alchemy's window (MenuApiAction): back to the party top.
    private void closeRefusalWindow()
    {
        // Shares the failure return path, so a refusal and a failed alchemy both land on the party
        // top the same way.
        failureAlchemyServer();
    }

    /// <summary>
    /// 錬成を完了した際のサーバ処理です.
    /// </summary>
    public void finishAlchemyServer(bool is_normal = true)
    {
        // The flag is stored before the coroutine starts, so anything reading isNormalAlchemy
        // afterwards sees this call's value. It defaults to true when callers pass nothing.
        isNormalAlchemy = is_normal;
        MainMenuScript.dispMenuInputMaskAlpha();

        if (IsSpecialAlchemy)
        {
            // StartCoroutine with a string looks the method up by name on this MonoBehaviour at
            // run time. Renaming loadTexture_ExAlchemy or loadTexture_Alchemy therefore breaks
            // this without a compile error.
            StartCoroutine("loadTexture_ExAlchemy");
        }
        else
        {
            StartCoroutine("loadTexture_Alchemy");
        }

    }


    /// <summary>
    /// スペシャル錬成の結果を表示する
    /// </summary>
    private void dispAfterAlchemyData()
    {
        // Does nothing unless IsSpecialAlchemy is set. The result kind of the selected recipe
        // picks which preview is built, and result kinds not handled below show nothing.
        if (IsSpecialAlchemy)
        {
            SoundDrv.PlaySe("se1001");
            //レシピ
            m_recipe_alchemy recipe = AlchemyRecipeList[SelectRecipeIndex];
            MasterData.RecipeItemKind resKlnd = (MasterData.RecipeItemKind)recipe.ResKind;
            if (resKlnd == MasterData.RecipeItemKind.Character)
            {
                //キャラ
                //錬成結果はキャラクターユニットオブジェクトとして渡す
                //錬成結果の生成日時、生成者、強化履歴はデフォルト値で渡す
                m_unit_character rcd = MasterData.UnitCharacterData[recipe.ResID];
                // The preview character gets a placeholder Id, Uid 0, level 1 and no experience.
                // Its rarity and base stats are copied from the master character record for
                // recipe.ResID.
                u_character uc = new u_character();
                uc.Id = "-999";
                uc.Uid = 0;
                uc.Cid = rcd.Cid;
                uc.Rare = rcd.Rare;
                uc.Exp = 0;
                uc.Lv = 1;
                uc.Hp = rcd.Hp;
                uc.Str = rcd.Str;
                uc.Int = rcd.Int;
                uc.Agi = rcd.Agi;
                uc.Luk = rcd.Luk;

                // A character result opens the slot-equip body menu with the preview unit instead
                // of an item window.
                MainMenuScript.changeBodyMenu(
                    "Menu_Party",
                    MenuPartyScriptObject,
                    "setSlotEquipMenu",
                    uc, false, true, false, false);
            }
            else if (resKlnd == MasterData.RecipeItemKind.Weapon ||
                     resKlnd == MasterData.RecipeItemKind.Ability ||
                     resKlnd == MasterData.RecipeItemKind.MaterialObject)
            {
                //武器・アビリティ
                //錬成結果はアイテムユニットオブジェクトとして渡す
                //錬成結果の生成日時、生成者、強化履歴はデフォルト値で渡す
                u_item ui = new u_item();
                // Item results use the same level 1, zero-experience defaults; Iid is the recipe's
                // result ID.
                ui.Id = "-999";
                ui.Uid = 0;
                ui.Iid = recipe.ResID;
                ui.Exp = 0;
                ui.Lv = 1;
                // Only weapons get stats, read from the master weapon record. Ability and material
                // previews leave the stat fields as a new u_item has them.
                if (resKlnd == MasterData.RecipeItemKind.Weapon)
                {
                    m_unit_weapon rid = MasterData.UnitWeaponData[recipe.ResID];
                    ui.Kind = (int)MasterData.ItemKind.Weapon;
                    ui.Hp = rid.Hp;
                    ui.Str = rid.Str;
                    ui.Int = rid.Int;
                    ui.Agi = rid.Agi;
                    ui.Luk = rid.Luk;
                    ui.Def = rid.Def;
                    ui.Mdef = rid.Mdef;
                }
                else if (resKlnd == MasterData.RecipeItemKind.Ability)
                {
                    ui.Kind = (int)MasterData.ItemKind.Ability;
                }
                else if (resKlnd == MasterData.RecipeItemKind.MaterialObject)
                {
                    ui.Kind = (int)MasterData.ItemKind.Material;
                }
                MainMenuScript.dispItemDetailWindow(
                    ui,
                    null, false, false, false, false);

            }
            else if (resKlnd == MasterData.RecipeItemKind.Stock)
            {
                //ストック
                //錬成結果はアイテムユニットオブジェクトとして渡す
                //錬成結果の生成日時、生成者、強化履歴はデフォルト値で渡す
                u_stock ui = new u_stock();
                // A stock result is shown as a single unit (Num 1) through the stock overload of
                // dispItemDetailWindow.
                ui.Id = "-999";
                ui.Iid = recipe.ResID;
                ui.Num = 1;
                MainMenuScript.dispItemDetailWindow(ui);
            }

        }
    }

    /// <summary>
    /// スペシャル錬成の素材を表示
    /// </summary>
    private void dispBeforeAlchemyData()
    {

        if (IsSpecialAlchemy)
        {
            SoundDrv.PlaySe("se1001");
            // AlchemyTarget wins when both targets are set; the stock target is shown only when
            // AlchemyTarget is null.
            if (AlchemyTarget != null)
            {
                MainMenuScript.dispItemDetailWindow(
                    AlchemyTarget,
                    null, false, false, false, false);
            }
            else if (AlchemyTargetStock != null)
            {
                MainMenuScript.dispItemDetailWindow(AlchemyTargetStock);
            }
        }
    }

    /// <summary>
    /// リサイクル前のデータを表示
    /// </summary>
    private void dispBeforeRecycleData()
    {
        // The sound plays only when there is a target to show; with no target nothing happens.
        if (AlchemyTarget != null)
        {
            SoundDrv.PlaySe("se1001");
            MainMenuScript.dispItemDetailWindow(
                AlchemyTarget,
            null, false, false, false, false);
        }

    }

    /// <summary>
    /// リサイクル後のデータを表示
    /// </summary>
    private void dispAfterRecycleData()
    {
        // Builds the post-recycle preview from the current target. Level and stats are copied,
        // experience is reset to 0 and Kind is forced to Weapon, then each learned additional
        // bonus is taken back out.
        if (AlchemyTarget != null)
        {
            SoundDrv.PlaySe("se1001");
            //リサイクル後のユニットデータを作成
            u_item ui = new u_item();
            ui.Id = "-999";
            ui.Uid = 0;
            ui.Iid = AlchemyTarget.Iid;
            ui.Exp = 0;
            ui.Lv = AlchemyTarget.Lv;
            ui.Kind = (int)MasterData.ItemKind.Weapon;
            ui.Hp = AlchemyTarget.Hp;
            ui.Str = AlchemyTarget.Str;
            ui.Int = AlchemyTarget.Int;
            ui.Agi = AlchemyTarget.Agi;
            ui.Luk = AlchemyTarget.Luk;
            ui.Def = AlchemyTarget.Def;
            ui.Mdef = AlchemyTarget.Mdef;
            // For each ID in LearningAdditional that exists in MysticAdditionalData, its status-up
            // data for this Iid is subtracted from every stat. Unknown IDs and a null status-up
            // are skipped. Example: Str 120 with one learned entry whose Str is 20 previews Str
            // 100.
            foreach (int id in AlchemyTarget.LearningAdditional)
            {
                if (MasterData.MysticAdditionalData.ContainsKey(id))
                {
                    //id(MasterDataID)から魔装付加データを取得
                    m_mystic_additional ma = MasterData.MysticAdditionalData[id];
                    //魔装付加強化データを取得
                    m_mystic_status_up msu = m_mystic_status_up.getStatusUpData(AlchemyTarget.Iid, ma);

                    if (msu != null)
                    {
                        ui.Hp -= msu.Hp;
                        ui.Str -= msu.Str;
                        ui.Int -= msu.Int;
                        ui.Agi -= msu.Agi;
                        ui.Luk -= msu.Luk;
                        ui.Def -= msu.Def;
                        ui.Mdef -= msu.Mdef;
                    }
                }
            }

            MainMenuScript.dispItemDetailWindow(
                ui,
                null, false, false, false, false);
        }
    }

    /// <summary>
    /// スキルフュージョンのレシピを一覧に設定する
    /// </summary>
    private void setSkillFusionRecipeList()
    {
        //キャラクターの表示
        MainMenuScript.setSelectThumbnail(FusionTarget, null, null);

        //表示設定
        MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
        // The flags include ScrollBar, unlike setSkillFusionMenu. The bar length is computed from
        // the list's draggable setting after the detail display is turned off.
        MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.SelectThumbnail | MenuCommon.UI.ScrollActivity | MenuCommon.UI.ScrollBar, MenuCommon.UI2.None);
        MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[33]);

        //説明詳細欄を持つかどうかを指定
        skillFusionRecipeListObject.GetComponent<BodyCommonDraggableSetting>().changeDispDetail(false);

        MainMenuScript.setScrollBarLength(skillFusionRecipeListObject.GetComponent<BodyCommonDraggableSetting>());

        MainMenuScript.setSubCategoryName("スキルフュージョン");
        allPartyMenuObjectDisable();
        skillFusionRecipeListObject.transform.localPosition = UnityEngine.Vector3.zero;
        skillFusionRecipeListObject.SetActive(true);

        //アイテムをクリア
        int childNum = skillFusionRecipeListParent.transform.childCount;

        // Rows and level-up buttons from an earlier visit are destroyed before rebuilding. Because
        // Destroy is deferred, the new clones share the parent with them until the frame ends.
        for (int i = childNum - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(skillFusionRecipeListParent.transform.GetChild(i).gameObject);
        }

        //マテリアルの初期化フラグをfalseにする
        MatInitFlag = false;

        //スキルフュージョン情報を取得
        m_unit_character mc = FusionTarget.getUnitData();
        // With no inheritance data for the target's Cid and rarity, no rows are built and the list
        // is left empty.
        m_premium_inheritance pi = m_premium_inheritance.getInheritanceData(mc.Cid, mc.Rare);
        if (pi != null)
        {
            //スキルフュージョンレシピの数だけクローンを作成する
            for (int i = 0; i < pi.SkillSet.Count; i++)
            {
                m_premium_inheritance.skill_set ss = pi.SkillSet[i];

                // A clone copies the template's active state, and the template is deactivated at
                // the end of this method, so each clone is activated explicitly.
                UnityEngine.GameObject item = UnityEngine.Object.Instantiate(skillFusionRecipeItemTemplate) as UnityEngine.GameObject;
                item.SetActive(true);

                //錬成に使う項目を親に設定する
                item.transform.parent = skillFusionRecipeListParent.transform;

                //名前を設定、座標を計算する
                item.name = "RecipeItem" + i;
                // Rows stack by index: row i sits at the base position plus i times
                // RecipeItemSetOffsetHeight on y, so row 2 is two offsets from row 0. Assigning
                // transform.parent keeps world coordinates, which is why local position and scale
                // are set after it.
                UnityEngine.Vector3 pos = RecipeItemBasePosition;
                item.transform.localPosition = new UnityEngine.Vector3(pos.x, pos.y + RecipeItemSetOffsetHeight * i, pos.z);

                //向き、大きさを設定する
                item.transform.localScale = skillFusionRecipeItemTemplate.transform.localScale;
                //IDを設定する
                MenuItemUtility mc_pp = item.GetComponent<MenuItemUtility>();
                // Stores the SkillSet position i. setSkillFusionMenu indexes the same list with
                // SelectRecipeIndex.
                mc_pp.id = i;

                //スキル名
                m_unit_job_skill jsd = MasterData.UnitJobSkillData[ss.SkillID];
                // Starts from the skill set's own master skill. When the user has this skill kind
                // above level 1, it is swapped for that kind's entry at the user's level, so the
                // name and the level-up button below refer to the current level.
                int lv = MenuCommon.UserUnit.getJobSkillLv(FusionTarget.Id, jsd.SkillKind);
                if (lv > 1)
                {
                    jsd = m_unit_job_skill.getJobSkillFromKind(jsd.SkillKind, lv);
                }
                item.transform.Find("SkillName").GetComponent<AutoScaleLabel>().setString(jsd.Name);

                //スキル熟練度
                UILabel jobLv = item.transform.Find("JobLv").GetComponent<UILabel>();
                // Shows the user's level for this kind; for example, level 3 gives "Lv.3".
                jobLv.text = string.Format("Lv.{0}", MenuCommon.UserUnit.getJobSkillLv(FusionTarget.Id, jsd.SkillKind));

                //スキルキャラクター
                List<int> gl = m_unit_character.getSkillUserGid(ss.SkillID);
                // The first user Gid picks the portrait, and {0:D3} pads it to three digits, so
                // Gid 7 becomes "Menu_Job_007_0". With no users the portrait object is hidden.
                if (gl.Count > 0)
                {
                    item.transform.Find("JobSkillChara").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
                    item.transform.Find("JobSkillChara").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", gl[0]);
                }
                else
                {
                    item.transform.Find("JobSkillChara").gameObject.SetActive(false);
                }
                //成功率
                item.transform.Find("Text_PercentNum").GetComponent<UILabel>().text = ss.getRateString();

                UnityEngine.GameObject windowSpr = item.transform.Find("Window").gameObject;
                UnityEngine.GameObject iconSpr = item.transform.Find("JobSkillIcon").gameObject;
                // Rate levels 0, 1 and 2 pick matching plate and icon sprites; any other value
                // falls back to the level 0 pair.
                switch (ss.getRateLevel())
                {
                    case 0:
                        windowSpr.GetComponent<UISprite>().spriteName = "Menu_PlateButton_6";
                        iconSpr.GetComponent<UISprite>().spriteName = "Menu_JobSkillIcon_0";
                        break;
                    case 1:
                        windowSpr.GetComponent<UISprite>().spriteName = "Menu_PlateButton_7";
                        iconSpr.GetComponent<UISprite>().spriteName = "Menu_JobSkillIcon_1";
                        break;
                    case 2:
                        windowSpr.GetComponent<UISprite>().spriteName = "Menu_PlateButton_8";
                        iconSpr.GetComponent<UISprite>().spriteName = "Menu_JobSkillIcon_2";
                        break;
                    default:
                        windowSpr.GetComponent<UISprite>().spriteName = "Menu_PlateButton_6";
                        iconSpr.GetComponent<UISprite>().spriteName = "Menu_JobSkillIcon_0";
                        break;
                }
                // A skill set of the same kind as the target's current skill is greyed out and its
                // BoxCollider is disabled, so the row cannot be tapped.
                if (m_unit_job_skill.isSameKind(FusionTarget.SkillID, ss.SkillID))
                {
                    //同じスキルの場合はグレーアウト
                    windowSpr.GetComponent<UISprite>().color = UnityEngine.Color.gray;
                    item.GetComponent<UnityEngine.BoxCollider>().enabled = false;

                    iconSpr.GetComponent<UISprite>().color = UnityEngine.Color.gray;
                    item.transform.Find("SkillName").GetComponent<UILabel>().color = UnityEngine.Color.gray;
                    item.transform.Find("JobSkillChara").GetComponent<UISprite>().color = UnityEngine.Color.gray;
                }
                else
                {
                    //ボタンをタップロックするかどうか
                    bool tapLock = true;
                    //継承元のキャラクターが存在するか
                    bool inheritePossession = false;
                    // tapLock starts true and is cleared by any of three misses: no owned
                    // non-premium character with this SkillID, no owned material with
                    // SkillFusionRatio above 0, or less gil than SkillFusionCost. SkillFusionOk
                    // appears only when none of them miss; the row stays tappable either way.
                    foreach(KeyValuePair<string , u_character> c in  MenuCommon.UserUnit.PossData)
                    {
                        m_unit_character uc = c.Value.getUnitData();
                        if (uc.SkillID == ss.SkillID && uc.IsPremium == false)
                        {
                            inheritePossession = true;
                            break;
                        }
                    }
                    if (inheritePossession == false)
                    {
                        tapLock = false;
                    }
                    //継承に使う魔装を持っているか
                    bool possessionMaterial = false;
                    foreach(KeyValuePair<string , u_item> d in  MenuCommon.UserItem.PossData)
                    {
                        // Only Material-kind items are cast to m_unit_material; other kinds are
                        // skipped before the cast.
                        if(d.Value.Kind == (int)MasterData.ItemKind.Material)
                        {
                            m_unit_material ue = (m_unit_material)d.Value.getEquipData();
                            if (ue.SkillFusionRatio > 0m)
                            {
                                possessionMaterial = true;
                                break;
                            }
                        }
                    }
                    if (possessionMaterial == false)
                    {
                        tapLock = false;
                    }
                    //ギルが足りているか
                    if (MenuCommon.UserPoint.Gil < MasterData.UserDefaultData.SkillFusionCost)
                    {
                        tapLock = false;
                    }
                    if (tapLock)
                    {
                        item.transform.Find("SkillFusionOk").gameObject.SetActive(true);
                    }
                }

                //Lvアップボタン追加
                UnityEngine.GameObject jslvb = UnityEngine.Object.Instantiate(jslvButtonTemplate) as UnityEngine.GameObject;
                // Activated for the same reason as the row clone: jslvButtonTemplate is
                // deactivated once the loop ends.
                jslvb.SetActive(true);

                //錬成に使う項目を親に設定する
                jslvb.transform.parent = skillFusionRecipeListParent.transform;

                //名前を設定、座標を計算する
                jslvb.name = "RecipeItemLv" + i;
                // Uses the row's y offset with a separate base position, so the button lines up
                // with its row.
                UnityEngine.Vector3 ppos = LvUpItemBasePosition;
                jslvb.transform.localPosition = new UnityEngine.Vector3(ppos.x, ppos.y + RecipeItemSetOffsetHeight * i, ppos.z);

                //向き、大きさを設定する
                jslvb.transform.localScale = jslvButtonTemplate.transform.localScale;

                bool lvUpMax = true;
                bool lvUpFlag = true;
                // The next level's entry decides the button state. If there is none, the skill is
                // at max and both flags are false. Otherwise lvUpMax stays true, and lvUpFlag
                // drops when gil is below JobSkillLvUpCost or no owned material fits.
                m_unit_job_skill nextSkill = m_unit_job_skill.getJobSkillFromKind(jsd.SkillKind, jsd.SkillLv + 1);
                if (nextSkill == null)
                {
                    //レベルがMAXの為、ボタンを押できなくする
                    lvUpMax = false;
                    lvUpFlag = false;
                }
                else if (MenuCommon.UserPoint.Gil < MasterData.UserDefaultData.JobSkillLvUpCost)
                {
                    //必要ギルが不足している為、ボタンを押せなくする
                    lvUpFlag = false;
                }
                else
                {
                    //次レベルに必要な素材が1つでもあるか
                    bool isMaterial = false;
                    foreach(KeyValuePair<string, u_item> c in  MenuCommon.UserItem.PossData)
                    {
                        if (c.Value.Kind == (int)MasterData.ItemKind.Material)
                        {
                            m_unit_material ae = (m_unit_material)c.Value.getEquipData();
                            // A material fits when its JobSkillLvUpMaterial is -1, which this test
                            // accepts for any skill kind, or when it equals the skill's kind.
                            if (ae.JobSkillLvUpMaterial == -1 || ae.JobSkillLvUpMaterial == jsd.SkillKind)
                            {
                                isMaterial = true;
                                break;
                            }
                        }
                    }
                    if (isMaterial == false)
                    {
                        //必要素材が無い為、ボタンを押せなくする
                        lvUpFlag = false;
                    }
                }
                // Initialize receives the current and the next skill; nextSkill is null at max
                // level.
                jslvb.GetComponent<JobSkillLvUpButton>().Initialize(jsd, nextSkill, lvUpFlag, lvUpMax);
            }
        }

        // The templates are hidden only after cloning, so a later visit clones inactive templates
        // and relies on the explicit SetActive(true) calls above.
        skillFusionRecipeItemTemplate.SetActive(false);
        jslvButtonTemplate.SetActive(false);

        //スクロール値を初期化
        scrollReset();
    }


    /// <summary>
    /// スキルフュージョンメニューを表示
    /// </summary>
    private void setSkillFusionMenu()
    {
        MainMenuScript.setSubCategoryName("スキルフュージョン");

        //キャラクターの表示
        MainMenuScript.setSelectThumbnail(FusionTarget, null, null);

        //表示設定
        MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
        // Uses the same layout flags as the recipe list minus ScrollBar, and activity text 34
        // instead of 33.
        MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.SelectThumbnail | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
        MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[34]);

        allPartyMenuObjectDisable();
        skillFusionMenuObject.transform.localPosition = UnityEngine.Vector3.zero;
        skillFusionMenuObject.SetActive(true);

        //スキルフュージョン情報を取得
        m_unit_character mc = FusionTarget.getUnitData();
        // Reads the skill set chosen by SelectRecipeIndex from the same inheritance data the list
        // was built from. It then replaces the master skill with the user's current skill of that
        // kind and keeps its Id in fusionSkillID for execSkillFusion.
        m_premium_inheritance pi = m_premium_inheritance.getInheritanceData(mc.Cid, mc.Rare);
        m_premium_inheritance.skill_set ss = pi.SkillSet[SelectRecipeIndex];
        m_unit_job_skill jsd = MasterData.UnitJobSkillData[ss.SkillID];
        jsd = MenuCommon.UserUnit.getJobSkill(FusionTarget.Id, jsd.SkillKind);
        fusionSkillID = jsd.Id;
        // mat is the master record of the default fusion material. It supplies the
        // missing-material text and the sample icon even when another material is picked.
        m_unit_material mat = MasterData.UnitMaterialData[MasterData.UserDefaultData.SkillFusionMaterialID];

        Utility.Log(string.Format("MatInitFlag:{0}", MatInitFlag));
        // setSkillFusionRecipeList clears MatInitFlag, so the reset of both selections and the
        // material search run only on the first display after the list. Later calls keep whatever
        // SkillFusionMat and SkillFusionMatMaterial hold.
        if (MatInitFlag == false)
        {
            MatInitFlag = true;

            SkillFusionMat = null;
            SkillFusionMatMaterial = null;
            foreach(KeyValuePair<string, u_item> c in  MenuCommon.UserItem.PossData)
            {
                // Searches non-favorite materials only. It first looks for the default fusion
                // material ID and, only if none is owned, takes any material whose
                // SkillFusionRatio is above 1.0; the first match in dictionary order wins.
                if (c.Value.Favorite == false && c.Value.Kind == (int)MasterData.ItemKind.Material)
                {
                    if (c.Value.Iid == MasterData.UserDefaultData.SkillFusionMaterialID)
                    {
                        SkillFusionMatMaterial = c.Value;
                        break;
                    }
                }
            }
            if (SkillFusionMatMaterial == null)
            {
                foreach(KeyValuePair<string, u_item> c in  MenuCommon.UserItem.PossData)
                {
                    if (c.Value.Favorite == false && c.Value.Kind == (int)MasterData.ItemKind.Material)
                    {
                        m_unit_material r = (m_unit_material)c.Value.getEquipData();
                        if (r.SkillFusionRatio > 1.0m)
                        {
                            SkillFusionMatMaterial = c.Value;
                            break;
                        }
                    }
                }
            }
        }

        //ジョブスキル名
        skillFusionMenuObject.transform.Find("Window/TextFont_SkillName").GetComponent<UILabel>().text = jsd.getSkillSetName();

        //ジョブスキル情報
        fusionSkillPageNum = 0;
        // Page state restarts at 0 on every display; the page counter object is shown only when
        // the skill has more than one text page.
        fusionSkillInfo = jsd.getAllSkillText();
        fusionJobskillPage.gameObject.SetActive(fusionSkillInfo.Count > 1);
        fusionInfoUpdate();

        //エラー文章
        if (SkillFusionMatMaterial == null)
        {
            // The first failing check sets the error text, in the order missing material, short
            // gil, no SkillFusionMat. With all three met the text is hidden, which is the same
            // condition that enables the fusion button below.
            skillFusionMenuObject.transform.Find("ErrorText").gameObject.SetActive(true);
            skillFusionMenuObject.transform.Find("ErrorText").GetComponent<UILabel>().text = string.Format("{0}を所持していません", mat.Name);
        }
        else if (MenuCommon.UserPoint.Gil < MasterData.UserDefaultData.SkillFusionCost)
        {
            skillFusionMenuObject.transform.Find("ErrorText").gameObject.SetActive(true);
            skillFusionMenuObject.transform.Find("ErrorText").GetComponent<UILabel>().text = "ギルが足りません";
        }
        else if (SkillFusionMat == null)
        {
            skillFusionMenuObject.transform.Find("ErrorText").gameObject.SetActive(true);
            skillFusionMenuObject.transform.Find("ErrorText").GetComponent<UILabel>().text = "素材が設定されていません";
        }
        else
        {
            skillFusionMenuObject.transform.Find("ErrorText").gameObject.SetActive(false);
        }

        //素材記憶
        if (SkillFusionMat == null)
        {
            // The memory slot shows SkillFusionMat's portrait and rarity frame; both are hidden
            // while no material character is set.
            skillFusionMenuObject.transform.Find("MaterialMemoria/Character").gameObject.SetActive(false);
            skillFusionMenuObject.transform.Find("MaterialMemoria/Slot_RareFrame").gameObject.SetActive(false);
        }
        else
        {
            skillFusionMenuObject.transform.Find("MaterialMemoria/Character").gameObject.SetActive(true);
            skillFusionMenuObject.transform.Find("MaterialMemoria/Character").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
            skillFusionMenuObject.transform.Find("MaterialMemoria/Character").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", SkillFusionMat.getGid());
            skillFusionMenuObject.transform.Find("MaterialMemoria/Slot_RareFrame").gameObject.SetActive(true);
            skillFusionMenuObject.transform.Find("MaterialMemoria/Slot_RareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName(1, SkillFusionMat.getMasterID());
        }

        //必要素材
        skillFusionMenuObject.transform.Find("PictPrism/ItemIconSample").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
        // The sample icon always shows the default fusion material, while ItemIcon shows the
        // picked material and is hidden when none was found.
        skillFusionMenuObject.transform.Find("PictPrism/ItemIconSample").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName(MaterialIconKind, mat.Id);
        if (SkillFusionMatMaterial != null)
        {
            skillFusionMenuObject.transform.Find("PictPrism/ItemIcon").gameObject.SetActive(true);
            skillFusionMenuObject.transform.Find("PictPrism/ItemIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
            skillFusionMenuObject.transform.Find("PictPrism/ItemIcon").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName(MaterialIconKind, SkillFusionMatMaterial.Iid);
            skillFusionMenuObject.transform.Find("PictPrism/Slot_RareFrame").gameObject.SetActive(true);
            skillFusionMenuObject.transform.Find("PictPrism/Slot_RareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetItemRarityFrameSprName(SkillFusionMatMaterial);
        }
        else
        {
            skillFusionMenuObject.transform.Find("PictPrism/ItemIcon").gameObject.SetActive(false);
            skillFusionMenuObject.transform.Find("PictPrism/Slot_RareFrame").gameObject.SetActive(false);
        }

        //報酬に継承されるスキルの使用者
        List<int> gl = m_unit_character.getSkillUserGid(ss.SkillID);
        // When the skill has users, Memoria1 shows the first one and Slot_RareFrame is set from
        // getRareUserGid. This runs after the memory block above, so it replaces the frame sprite
        // set there. Memoria2 is filled only when there is a second user.
        int rareNo = m_unit_character.getRareUserGid(ss.SkillID);
        if (gl.Count > 0)
        {
            skillFusionMenuObject.transform.Find("MaterialMemoria/Memoria1").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
            skillFusionMenuObject.transform.Find("MaterialMemoria/Memoria1").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", gl[0]);
            skillFusionMenuObject.transform.Find("MaterialMemoria/Slot_RareFrame").GetComponent<UISprite>().spriteName = string.Format("Chara_RareNum_{0}", rareNo);
        }
        if (gl.Count > 1)
        {
            skillFusionMenuObject.transform.Find("MaterialMemoria/Memoria2").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
            skillFusionMenuObject.transform.Find("MaterialMemoria/Memoria2").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", gl[1]);
        }

        //ジョブスキルアイコン
        UnityEngine.GameObject iconSpr = skillFusionMenuObject.transform.Find("JobSkillIcon").gameObject;
        switch (ss.getRateLevel())
        {
            case 0:
                iconSpr.GetComponent<UISprite>().spriteName = "Menu_JobSkillIcon_0";
                break;
            case 1:
                iconSpr.GetComponent<UISprite>().spriteName = "Menu_JobSkillIcon_1";
                break;
            case 2:
                iconSpr.GetComponent<UISprite>().spriteName = "Menu_JobSkillIcon_2";
                break;
            default:
                iconSpr.GetComponent<UISprite>().spriteName = "Menu_JobSkillIcon_0";
                break;
        }

        //必要ギル欄
        skillFusionMenuObject.transform.Find("Window/Gil/Num").GetComponent<UILabel>().text = MasterData.UserDefaultData.SkillFusionCost.ToString();

        //成功率
        bool ratePercentActivity = true;
        if (SkillFusionMatMaterial != null)
        {
            m_unit_material skm = (m_unit_material)SkillFusionMatMaterial.getEquipData();
            // A picked material with a SkillFusionRatio of 7.0 or more hides the rate text and
            // shows SkillFusionFixation instead; with no picked material the rate is shown.
            if (skm.SkillFusionRatio >= 7.0m)
            {
                ratePercentActivity = false;
            }
        }
        if (ratePercentActivity == true)
        {
            skillFusionMenuObject.transform.Find("Text_Percent").gameObject.SetActive(true);
            skillFusionMenuObject.transform.Find("Text_PercentNum").gameObject.SetActive(true);
            skillFusionMenuObject.transform.Find("Text_PercentNum").GetComponent<UILabel>().text = ss.getRateString();
            skillFusionMenuObject.transform.Find("SkillFusionFixation").gameObject.SetActive(false);
        }
        else
        {
            //確定フュージョンの場合は成功率欄は無効にしておく
            skillFusionMenuObject.transform.Find("Text_Percent").gameObject.SetActive(false);
            skillFusionMenuObject.transform.Find("Text_PercentNum").gameObject.SetActive(false);
            skillFusionMenuObject.transform.Find("SkillFusionFixation").gameObject.SetActive(true);
        }
        //スキルフュージョンボタン欄
        if (SkillFusionMatMaterial != null && SkillFusionMat != null && MenuCommon.UserPoint.Gil >= MasterData.UserDefaultData.SkillFusionCost)
        {
            // The button is enabled and drawn white only when the material, the material character
            // and enough gil are all present; otherwise its collider is off and its window greyed.
            skillFusionMenuObject.transform.Find("SkillFusionButton").GetComponent<UnityEngine.BoxCollider>().enabled = true;
            skillFusionMenuObject.transform.Find("SkillFusionButton/Window").GetComponent<UISprite>().color = UnityEngine.Color.white;
        }
        else
        {
            skillFusionMenuObject.transform.Find("SkillFusionButton").GetComponent<UnityEngine.BoxCollider>().enabled = false;
            skillFusionMenuObject.transform.Find("SkillFusionButton/Window").GetComponent<UISprite>().color = UnityEngine.Color.gray;
        }

        //スクロール値を初期化
        scrollReset();
    }


    /// <summary>
    /// Shows the current page, clamps the page index into range and sets the cursors. With 3 pages,
    /// page 0 shows "1/3" with only the next cursor, page 2 shows "3/3" with only the previous
    /// cursor, and page 1 shows both. A single page leaves the counter empty and hides both
    /// cursors.
    /// </summary>
    private void fusionInfoUpdate()
    {
        fusionJobskillInfo.setString(fusionSkillInfo[fusionSkillPageNum]);
        if (fusionSkillInfo.Count > 1)
        {
            fusionJobskillPage.text = string.Format("{0}/{1}", fusionSkillPageNum + 1, fusionSkillInfo.Count);
        }
        else
        {
            fusionJobskillPage.text = string.Empty;
        }
        if (fusionSkillPageNum <= 0)
        {
            fusionSkillPageNum = 0;
            fusionPrePageCursor.SetActive(false);
            fusionNextPageCursor.SetActive(fusionSkillInfo.Count > 1);
        }
        else if (fusionSkillPageNum >= fusionSkillInfo.Count - 1)
        {
            fusionSkillPageNum = fusionSkillInfo.Count - 1;
            fusionNextPageCursor.SetActive(false);
            fusionPrePageCursor.SetActive(true);
        }
        else
        {
            fusionPrePageCursor.SetActive(true);
            fusionNextPageCursor.SetActive(true);
        }
    }

    /// <summary>
    /// ジョブスキルのページを1つ戻す
    /// </summary>
    private void selectFusionSkillPreCursor()
    {
        // At page 0 nothing happens, not even the sound; otherwise fusionInfoUpdate refreshes the
        // text and cursors after the change.
        if (fusionSkillPageNum > 0)
        {
            SoundDrv.PlaySe("se1001");
            fusionSkillPageNum -= 1;
            fusionInfoUpdate();
        }
    }

    /// <summary>
    /// ジョブスキルのページを1つ進める
    /// </summary>
    private void selectFusionSkillNextCursor()
    {
        // Stops at the last page, Count - 1, so with one page the tap is ignored.
        if (fusionSkillPageNum < fusionSkillInfo.Count - 1)
        {
            SoundDrv.PlaySe("se1001");
            fusionSkillPageNum += 1;
            fusionInfoUpdate();
        }
    }

    /// <summary>
    /// スキルフュージョン実行
    /// </summary>
    private void execSkillFusion()
    {
        // Performs the same chrome reset as execAlchemy, but no execution panel is activated here.
        MainMenuScript.closeMenuWindow();
        MainMenuScript.changeCategory(MenuCommon.MenuType.Party);

        MainMenuScript.setUI(MenuCommon.UI.None, MenuCommon.UI2.None);
        SoundDrv.PlaySe("se1001");

        allPartyMenuObjectDisable();
        // The static FAResult_Script fields are set before the request starts: the result type,
        // the target's master ID, and the fusionSkillID stored by setSkillFusionMenu.
        FAResult_Script.ResultType = FAResult_Script.FAResultType.SkillFusion;
        FAResult_Script.ResultID = FusionTarget.getMasterID();
        FAResult_Script.MixSkillID = fusionSkillID;
        //フュージョン実行
        var fusion_obj = new UnityEngine.GameObject("skill_fusion_apiobj");
        var fusion = fusion_obj.AddComponent<Character_skillfusion>();
        // Both SkillFusionMat and SkillFusionMatMaterial are dereferenced here; setSkillFusionMenu
        // enables the fusion button only when both are set. This script instance is passed along
        // with the three IDs.
        fusion.startFusion(FusionTarget.Id, SkillFusionMat.Id, SkillFusionMatMaterial.Id, this);
    }
}
