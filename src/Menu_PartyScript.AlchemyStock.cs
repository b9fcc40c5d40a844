/*
 * Sets up the alchemy screen for a special recipe whose base is either a stock entry or a single
 * item. It previews the recipe's result, auto-fills material slots from what the player owns, and
 * decides whether alchemy may start. The recipe is AlchemyRecipeList at SelectRecipeIndex. The
 * base is AlchemyTargetStock, or AlchemyTarget when no stock is set. MaterialBox, the two
 * exclusion lists and the flags IsNotEnoughMaterial, IsNoMaterialRecipe and IsSpecialAlchemy are
 * fields shared with the rest of this partial class, and MatInitFlag decides whether slots picked
 * on an earlier visit are kept or built from scratch. The result's starting values are written
 * into static fields of FAResult_Script with AlchemySp as the result type.
 */
using UnityEngine;
using System.Collections.Generic;


//編成TOPのロジック
public partial class Menu_PartyScript : BodyMenuBase
{
    /// <summary>
    /// Runs each time the screen is shown. SelectRecipeIndex must point into AlchemyRecipeList.
    /// Whichever base is in use (AlchemyTargetStock, or AlchemyTarget when the stock is null) is
    /// dereferenced without a null check. The steps run in this order: reset the visible UI,
    /// rebuild the character exclusion list, create or prune MaterialBox, draw the base and the
    /// result preview, create one row per recipe material with auto-fill, then check element costs
    /// and set the start button and error text.
    /// </summary>
    private void setAlchemyMenu_Stock()
    {
        //カテゴリ名変更
        MainMenuScript.setSubCategoryName(AlchemyRecipeList[SelectRecipeIndex].Title, false);

        //表示するUIを設定
        MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
        // The UI flags are combined with bitwise OR, so this screen shows the category header, the
        // return button and the scroll activity, and nothing from the second flag group.
        MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);

        // Every party menu object is hidden first, so only the alchemy panel activated just below
        // stays visible.
        allPartyMenuObjectDisable();        //編成画面のオブジェクトを一旦全て非アクティブに
        // Resetting the local position to zero puts the panel at its parent's origin, wherever the
        // previous screen left it.
        alchemyMenuObject.transform.localPosition = Vector3.zero;
        alchemyMenuObject.SetActive(true);  //錬金画面用のオブジェクトをアクティブにする

        //素材アイテム削除
        clearAlchemyMaterialItem();

        m_recipe_alchemy recipe = AlchemyRecipeList[SelectRecipeIndex];
        // An item's special recipe (setAlchemyMenu) has the item (one) as its base.
        bool itemBase = AlchemyTargetStock == null;
        // A stock base contributes its stack count, while an item base counts as exactly one. So
        // with an item base, any recipe whose BaseParam is above one is reported as short below.
        uint baseNum = itemBase ? 1u : AlchemyTargetStock.Num;

        IsSpecialAlchemy = true;

        //素材にしないキャラリストを作成(編成中・お気に入り)
        NonMaterialList_Character = new List<u_character>();
        // This list is rebuilt on every call, unlike the item list further down, so changes to the
        // party or favourites made since the last visit are picked up here.
        u_user_party currentParty = MenuCommon.UserUnit.getCurrentParty();

        for (int i = 0; i < 4; i++) {
            // The party has four slots, each holding a character key. ContainsKey guards the
            // lookup, so a slot key that is not among the owned characters is skipped instead of
            // being indexed.
            if (MenuCommon.UserUnit.PossData.ContainsKey(currentParty.chara[i])) {
                u_character chara = MenuCommon.UserUnit.PossData[currentParty.chara[i]];
                // The Contains check keeps the list free of duplicates if the same character
                // appears in more than one party slot.
                if (chara != null && !NonMaterialList_Character.Contains(chara)) {
                    NonMaterialList_Character.Add(chara);
                }
            }
        }
        // Favourites are added after party members. A favourite that is already in the party is
        // not added a second time.
        foreach (var pair in MenuCommon.UserUnit.PossData) {
            if (pair.Value.Favorite && !NonMaterialList_Character.Contains(pair.Value))
                NonMaterialList_Character.Add(pair.Value);
        }

        //初期化を行っていなければ
        if (!MatInitFlag) {
            // MaterialBox and the item exclusion list are built only on the first call. Later calls
            // keep the chosen materials, so picks survive returning to this screen.
            MatInitFlag = true;

            //素材ボックスのリストを作る
            MaterialBox = new Dictionary<int, RecipeMaterial>();
            // Ten slots, keys 0 to 9, all starting empty. Slot i holds the pick for the recipe
            // material at index i, so the material loop below indexes MaterialBox with the same i
            // it uses for the recipe lists.
            for (int i = 0; i < 10; i++) {
                MaterialBox.Add(i, null);
            }

            //装備中・お気に入りはデフォルト素材に設定しないアイテムリストとして作る
            NonMaterialList_Item = new List<u_item>();
            // Items are excluded when equipped (non-empty OwnerId) or marked favourite. With an
            // item base, the alchemy target itself is also excluded, so it cannot be consumed as
            // its own material. Because && binds tighter than ||, the second condition reads
            // Favorite || (is the target && itemBase).
            foreach (var pair in MenuCommon.UserItem.PossData) {
                //装備されていれば
                if (!string.IsNullOrEmpty(pair.Value.OwnerId)) {
                    NonMaterialList_Item.Add(pair.Value);
                }
                //お気に入りなら
                else if (pair.Value.Favorite || pair.Value == AlchemyTarget && itemBase) {
                    NonMaterialList_Item.Add(pair.Value);
                }
            }
        }
        //初期化が済んでいるなら
        else {
            // On later visits, slots kept from earlier are checked again. A character now in the
            // party or a favourite is cleared. An item now favourite, equipped, or reported by
            // MenuCommon.isPartyEquipItem is also cleared. Cleared slots are then refilled by the
            // auto-fill below.
            List<int> removeIDs = new List<int>();
            // Keys are collected in this loop and cleared in the second one, so the dictionary is
            // not modified while it is being enumerated.
            foreach (KeyValuePair<int, RecipeMaterial> pair in MaterialBox) {
                // Character entries that are now in the party or a favourite are dropped.
                if (pair.Value != null && pair.Value.IsCharacter && NonMaterialList_Character.Contains(pair.Value.CharacterData)) {
                    removeIDs.Add(pair.Key);
                }
                else if (pair.Value != null && pair.Value.IsItem) {
                    u_item item = pair.Value.ItemData;
                    if (item.Favorite || !string.IsNullOrEmpty(item.OwnerId) || MenuCommon.isPartyEquipItem(item.Id)) {
                        removeIDs.Add(pair.Key);
                    }
                }
            }
            foreach (int index in removeIDs) {
                MaterialBox[index] = null;
            }
        }
        //素材一覧ウィンドウのテキストを所持数に戻す
        MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[30]);//所持数

        // This screen uses the slot-plus layout, so the power-up layout is hidden.
        alchemyPowerUpObject.SetActive(false);
        alchemySlotPlusObject.SetActive(true);

        //アイテム取得
        alchemySlotPlusObject.transform.Find("AlchemyBase/BeforeIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
        // With an item base, the icon and rarity frame come from the item itself. Otherwise they
        // come from the stock master entry, looked up by the stock's Iid with the Stock kind.
        alchemySlotPlusObject.transform.Find("AlchemyBase/BeforeIcon").GetComponent<UISprite>().spriteName = itemBase ? AlchemyTarget.getIconName() : MenuCommon.GetIconSprName((int)MasterData.RecipeItemKind.Stock, AlchemyTargetStock.Iid);
        alchemySlotPlusObject.transform.Find("AlchemyBase/Slot_RareFrame").GetComponent<UISprite>().spriteName = itemBase ? MenuCommon.GetItemRarityFrameSprName(AlchemyTarget) : MenuCommon.GetRarityFrameSprName((int)MasterData.RecipeItemKind.Stock, AlchemyTargetStock.Iid);
        // Num shows the required count as "/ N", and Num2 shows the count displayed against it.
        UILabel maxNum = alchemySlotPlusObject.transform.Find("AlchemyBase/Num").GetComponent<UILabel>();
        UILabel stockNum = alchemySlotPlusObject.transform.Find("AlchemyBase/Num2").GetComponent<UILabel>();

        //必要量が足りない
        bool isCurrentStockNumInsufficient = false;
        // Example: an item base gives baseNum 1, so a recipe with BaseParam 3 is short. A stock
        // with Num 5 against BaseParam 3 is not short.
        if (baseNum < recipe.BaseParam) {
            isCurrentStockNumInsufficient = true;
        }

        // The counters appear only when the recipe needs more than one base. When enough is held,
        // Num2 shows the required amount rather than the held amount, so a stock of 5 against
        // BaseParam 3 reads "3 / 3". When short, the held count is shown in red, for example "2 /
        // 3".
        if (recipe.BaseParam > 1) {
            maxNum.gameObject.SetActive(true);
            stockNum.gameObject.SetActive(true);

            maxNum.text = string.Format("/ {0}", recipe.BaseParam);
            //所持スタック数表示。必要量が足りないときは赤色で表示
            if (isCurrentStockNumInsufficient) {
                stockNum.color = Color.red;
                stockNum.text = string.Format("{0}", baseNum);
            } else {
                stockNum.color = Color.white;
                stockNum.text = string.Format("{0}", recipe.BaseParam);
            }
        }
        else {
            // A BaseParam of 0 or 1 hides both labels. The shortage check above still applies, so
            // a stock whose Num is 0 is still short with the labels hidden.
            maxNum.gameObject.SetActive(false);
            stockNum.gameObject.SetActive(false);
        }


        // The preview depends on the recipe's result kind. Each case looks up the master entry by
        // ResID, shows its icon and rarity frame in the AlchemyAfter area, and writes starting
        // values into FAResult_Script: level 1, zero experience, and stats taken from the master
        // entry or set to zero.
        switch ((MasterData.RecipeItemKind)recipe.ResKind) {
            case MasterData.RecipeItemKind.Character:
                //キャラ
                m_unit_character mch = MasterData.UnitCharacterData[recipe.ResID];
                // A character result shows the character sprite and hides the item icon. Every
                // other result kind does the reverse.
                alchemySlotPlusObject.transform.Find("AlchemyAfter/Character").gameObject.SetActive(true);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").gameObject.SetActive(false);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/Character").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
                // D3 pads the Gid to three digits, so Gid 7 gives Menu_Job_007_0.
                alchemySlotPlusObject.transform.Find("AlchemyAfter/Character").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", mch.Gid);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/Slot_RareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName((int)MasterData.RecipeItemKind.Character, mch.Id);
                //メモリアグレード
                UISprite adgIcon = alchemySlotPlusObject.transform.Find("AlchemyAfter/MemoriaGrade").GetComponent<UISprite>();
                // The memoria grade badge is shown only when getGradeIconName returns a non-empty
                // name. Otherwise it is hidden.
                string adgIconName = MenuCommon.getGradeIconName(mch);
                if (!string.IsNullOrEmpty(adgIconName)) {
                    adgIcon.spriteName = adgIconName;
                    adgIcon.gameObject.SetActive(true);
                } else {
                    adgIcon.gameObject.SetActive(false);
                }
                FAResult_Script.ResultType = FAResult_Script.FAResultType.AlchemySp;
                FAResult_Script.ResultID = recipe.ResID;
                FAResult_Script.ResultKind = MasterData.SlotItemKind.None;
                FAResult_Script.ResultBeforeExp = 0;
                FAResult_Script.ResultBeforeLv = 1;
                // For characters, only HP, Str, Int, Agi and Luk come from the master; Def and
                // Mdef start at zero.
                FAResult_Script.ResultBeforeHP = mch.Hp;
                FAResult_Script.ResultBeforeStr = mch.Str;
                FAResult_Script.ResultBeforeInt = mch.Int;
                FAResult_Script.ResultBeforeAgi = mch.Agi;
                FAResult_Script.ResultBeforeLuk = mch.Luk;
                FAResult_Script.ResultBeforeDef = 0;
                FAResult_Script.ResultBeforeMdef = 0;
                break;
            // Weapon results take all seven stats from the weapon master, and their starting
            // charge is zero.
            case MasterData.RecipeItemKind.Weapon:
                //武器
                m_unit_weapon mwp = MasterData.UnitWeaponData[recipe.ResID];
                alchemySlotPlusObject.transform.Find("AlchemyAfter/Character").gameObject.SetActive(false);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").gameObject.SetActive(true);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName((int)MasterData.RecipeItemKind.Weapon, recipe.ResID);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/Slot_RareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName((int)MasterData.RecipeItemKind.Weapon, mwp.Id);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/MemoriaGrade").gameObject.SetActive(false);
                FAResult_Script.ResultType = FAResult_Script.FAResultType.AlchemySp;
                FAResult_Script.ResultID = recipe.ResID;
                FAResult_Script.ResultKind = MasterData.SlotItemKind.Weapon;
                FAResult_Script.ResultBeforeExp = 0;
                FAResult_Script.ResultBeforeLv = 1;
                FAResult_Script.ResultBeforeHP = mwp.Hp;
                FAResult_Script.ResultBeforeStr = mwp.Str;
                FAResult_Script.ResultBeforeInt = mwp.Int;
                FAResult_Script.ResultBeforeAgi = mwp.Agi;
                FAResult_Script.ResultBeforeLuk = mwp.Luk;
                FAResult_Script.ResultBeforeDef = mwp.Def;
                FAResult_Script.ResultBeforeMdef = mwp.Mdef;
                FAResult_Script.ResultBeforeCharge = 0;
                break;
            // Ability results are the only kind whose starting charge comes from the master,
            // through InvocCount.
            case MasterData.RecipeItemKind.Ability:
                //アビリティ
                m_unit_ability mab = MasterData.UnitAbilityData[recipe.ResID];
                alchemySlotPlusObject.transform.Find("AlchemyAfter/Character").gameObject.SetActive(false);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").gameObject.SetActive(true);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName((int)MasterData.RecipeItemKind.Ability, recipe.ResID);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/Slot_RareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName((int)MasterData.RecipeItemKind.Ability, mab.Id);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/MemoriaGrade").gameObject.SetActive(false);
                FAResult_Script.ResultType = FAResult_Script.FAResultType.AlchemySp;
                FAResult_Script.ResultID = recipe.ResID;
                FAResult_Script.ResultKind = MasterData.SlotItemKind.Ability;
                FAResult_Script.ResultBeforeExp = 0;
                FAResult_Script.ResultBeforeLv = 1;
                FAResult_Script.ResultBeforeHP = mab.Hp;
                FAResult_Script.ResultBeforeStr = mab.Str;
                FAResult_Script.ResultBeforeInt = mab.Int;
                FAResult_Script.ResultBeforeAgi = mab.Agi;
                FAResult_Script.ResultBeforeLuk = mab.Luk;
                FAResult_Script.ResultBeforeDef = mab.Def;
                FAResult_Script.ResultBeforeMdef = mab.Mdef;
                FAResult_Script.ResultBeforeCharge = mab.InvocCount;
                break;
            // Material results show only an icon and frame, and every starting stat and the charge
            // are zero.
            case MasterData.RecipeItemKind.MaterialObject:
                //マテリアル
                m_unit_material mmt = MasterData.UnitMaterialData[recipe.ResID];
                alchemySlotPlusObject.transform.Find("AlchemyAfter/Character").gameObject.SetActive(false);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").gameObject.SetActive(true);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName((int)MasterData.RecipeItemKind.MaterialObject, recipe.ResID);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/Slot_RareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName((int)MasterData.RecipeItemKind.MaterialObject, mmt.Id);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/MemoriaGrade").gameObject.SetActive(false);
                FAResult_Script.ResultType = FAResult_Script.FAResultType.AlchemySp;
                FAResult_Script.ResultID = recipe.ResID;
                FAResult_Script.ResultKind = MasterData.SlotItemKind.MaterialObject;
                FAResult_Script.ResultBeforeExp = 0;
                FAResult_Script.ResultBeforeLv = 1;
                FAResult_Script.ResultBeforeHP = 0;
                FAResult_Script.ResultBeforeStr = 0;
                FAResult_Script.ResultBeforeInt = 0;
                FAResult_Script.ResultBeforeAgi = 0;
                FAResult_Script.ResultBeforeLuk = 0;
                FAResult_Script.ResultBeforeDef = 0;
                FAResult_Script.ResultBeforeMdef = 0;
                FAResult_Script.ResultBeforeCharge = 0;
                break;
            case MasterData.RecipeItemKind.Stock:
                //ストック（錬金結果がストックになるアイテム情報を表示するときは名前くらいしか出ない。仕様です！）
                m_unit_stock mst = MasterData.UnitStockData[recipe.ResID];
                alchemySlotPlusObject.transform.Find("AlchemyAfter/Character").gameObject.SetActive(false);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").gameObject.SetActive(true);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
                alchemySlotPlusObject.transform.Find("AlchemyAfter/AfterIcon").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName((int)MasterData.RecipeItemKind.Stock, recipe.ResID);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/Slot_RareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName((int)MasterData.RecipeItemKind.Stock, mst.Id);
                alchemySlotPlusObject.transform.Find("AlchemyAfter/MemoriaGrade").gameObject.SetActive(false);
                // As with material results, every starting stat and the charge are zero for a
                // stock result.
                FAResult_Script.ResultType = FAResult_Script.FAResultType.AlchemySp;
                FAResult_Script.ResultID = recipe.ResID;
                FAResult_Script.ResultKind = MasterData.SlotItemKind.Stock;
                FAResult_Script.ResultBeforeExp = 0;
                FAResult_Script.ResultBeforeLv = 1;
                FAResult_Script.ResultBeforeHP = 0;
                FAResult_Script.ResultBeforeStr = 0;
                FAResult_Script.ResultBeforeInt = 0;
                FAResult_Script.ResultBeforeAgi = 0;
                FAResult_Script.ResultBeforeLuk = 0;
                FAResult_Script.ResultBeforeDef = 0;
                FAResult_Script.ResultBeforeMdef = 0;
                FAResult_Script.ResultBeforeCharge = 0;
                break;
        }

        // The template is activated only while it is being cloned, so every copy starts active. It
        // is hidden again after the loop.
        alchemyItemTemplate.SetActive(true);

        // The flags start optimistic. Every row whose kind is not None clears IsNoMaterialRecipe,
        // and any slot left empty after auto-fill, as well as any Equip row, sets
        // IsNotEnoughMaterial.
        IsNotEnoughMaterial = false;  //足りない素材があるかどうか
        IsSpecialAlchemy = true;
        IsNoMaterialRecipe = true;    //素材なしのレシピ

        //レシピの素材ごとにアイテムを作成
        for (int i = 0; i < recipe.MatKind.Count; i++) {
            // MatKind, MatID and MatParam are parallel lists read at the same index. MatParam is
            // the minimum level for Character and Class materials and is not read for the other
            // kinds.
            MasterData.RecipeItemKind mKind = (MasterData.RecipeItemKind)recipe.MatKind[i];
            int mID = recipe.MatID[i];
            int cost = recipe.MatParam[i];

            // A None entry creates no row and leaves its slot alone, but it still uses up its
            // index, so later rows keep their grid position, number and slot.
            if (mKind == MasterData.RecipeItemKind.None) continue;

            IsNoMaterialRecipe = false;//素材あり

            GameObject item = Instantiate(alchemyItemTemplate) as GameObject;

            // Setting transform.parent keeps the world transform, which is why the local position
            // and scale are set explicitly right after.
            item.transform.parent = alchemyItemsParent.transform;
            item.name = "Material" + i;
            Vector3 pos = ExAlchemyMaterialItemBasePosition;
            // Rows fill a five-column grid starting at the base position. For example, index 7
            // goes to column 7 % 5 = 2 and row 7 / 5 = 1, each offset by the interval on that
            // axis.
            item.transform.localPosition = new Vector3(pos.x + FusionMaterialItemSetInterval.x * (i % 5), pos.y + FusionMaterialItemSetInterval.y * (i / 5), pos.z);
            item.transform.localScale = alchemyItemTemplate.transform.localScale;
            MenuItemUtility util = item.GetComponent<MenuItemUtility>();
            // util.id carries the same index i that keys this row's MaterialBox slot.
            util.id = i;//各アイテム固有ID

            item.transform.Find("NonSetting").gameObject.SetActive(false);
            item.transform.Find("Index").gameObject.SetActive(true);//n個目番号表示
            // Index sprites are numbered from 1, so the row at index 0 shows Menu_SellNum_1.
            item.transform.Find("Index").GetComponent<UISprite>().spriteName = string.Format("Menu_SellNum_{0}", i + 1);

            m_unit_character chara = null;

            switch (mKind)//素材の種類ごとの分岐
            {
                case MasterData.RecipeItemKind.Character:       //キャラクター素材だった場合
                    // The master entry for mID supplies the icon. Owned characters are then
                    // matched by Cid equal to mID and level at least cost.
                    chara = MasterData.UnitCharacterData[mID];
                    item.transform.Find("Character").gameObject.SetActive(true);
                    item.transform.Find("Character").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
                    item.transform.Find("Character").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", chara.Gid);
                    item.transform.Find("ItemIcon").gameObject.SetActive(false);
                    item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName((int)MasterData.RecipeItemKind.Character, chara.Id);//レアリティ枠

                    // Auto-fill runs only for a slot that is empty on entry, so a pick kept from
                    // an earlier visit stays. The grey or white tint is also applied only in that
                    // case.
                    if (MaterialBox[i] == null)//指定ボックスが未設定の場合
                    {
                        // The first owned character, in PossData enumeration order, that passes
                        // every check is taken, and the scan stops there.
                        foreach (KeyValuePair<string, u_character> pair in MenuCommon.UserUnit.PossData)//所持キャラを参照する
                        {
                            if (pair.Value.Cid == mID && pair.Value.Lv >= cost)//キャラIDが一致し、レベルが必要値以上
                            {
                                //既に素材として選択済みならスキップ（二重素材防止）
                                if (isAlreadySelectedMaterialBox(pair.Value.Id, true) != -1)
                                {
                                    // A result other than -1 means this character already fills
                                    // some slot, so the same unit is never used for two slots.
                                    continue;
                                }

                                //編成中・お気に入りなら素材にしない
                                bool beUsing = false;
                                // The exclusion list is matched by reference against the instances
                                // collected when this screen was built.
                                foreach (u_character nonMat in NonMaterialList_Character)
                                {
                                    // Matching is by reference against the instances collected at
                                    // the top of this method, so only the same object counts as
                                    // excluded.
                                    if (pair.Value == nonMat) {
                                        beUsing = true;
                                        break;
                                    }
                                }
                                if (beUsing) continue;

                                //設定
                                RecipeMaterial recipeMat = new RecipeMaterial();
                                recipeMat.IsCharacter = true;
                                recipeMat.IsItem = false;
                                recipeMat.CharacterData = pair.Value;

                                // The chosen character is stored in slot i. From here the
                                // validation below sees this material as supplied.
                                MaterialBox[i] = recipeMat;
                                break;
                            }
                        }
                        //素材が足りない場合は灰色表示
                        if (MaterialBox[i] == null) {
                            // A slot still empty after the scan marks the recipe as short and
                            // greys all three sprites, hidden ones included, so the row reads as
                            // unavailable.
                            IsNotEnoughMaterial = true;
                            item.transform.Find("Character").GetComponent<UISprite>().color = Color.gray;
                            item.transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.gray;
                            item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().color = Color.gray;
                        }
                        else {
                            item.transform.Find("Character").GetComponent<UISprite>().color = Color.white;
                            item.transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.white;
                            item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().color = Color.white;
                        }
                    }
                    break;
                case MasterData.RecipeItemKind.Weapon:          //武器素材だった場合
                    // For weapon materials, owned items must have the weapon Kind and an Iid equal
                    // to mID. Items have no level or count condition.
                    m_unit_weapon mwp = MasterData.UnitWeaponData[mID];
                    item.transform.Find("ItemIcon").gameObject.SetActive(true);
                    item.transform.Find("ItemIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
                    item.transform.Find("ItemIcon").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName((int)MasterData.RecipeItemKind.Weapon, mID);
                    item.transform.Find("Character").gameObject.SetActive(false);
                    item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName((int)MasterData.RecipeItemKind.Weapon, mwp.Id);

                    if (MaterialBox[i] == null) {
                        foreach (KeyValuePair<string, u_item> pair in MenuCommon.UserItem.PossData) {
                            if (pair.Value.Kind == (int)MasterData.ItemKind.Weapon && pair.Value.Iid == mID)//種類も武器であることを確認する
                            {
                                //素材選択中のアイテムが素材ボックスに入っていたらスキップ。二重素材化防止
                                if (isAlreadySelectedMaterialBox(pair.Value.Id, false) != -1) continue;
                                //装備しているか、お気に入りなら、素材リストに入れない
                                bool beUsing = false;
                                // Equipped and favourite items, and with an item base the target
                                // item itself, are skipped through NonMaterialList_Item.
                                foreach (u_item nonMat in NonMaterialList_Item) {
                                    if (pair.Value == nonMat) {
                                        beUsing = true;
                                        break;
                                    }
                                }
                                if (beUsing) continue;

                                RecipeMaterial recipeMat = new RecipeMaterial();
                                recipeMat.IsCharacter = false;
                                recipeMat.IsItem = true;
                                recipeMat.ItemData = pair.Value;

                                // The first owned weapon, in PossData enumeration order, that is
                                // not already used elsewhere and not excluded fills the slot.
                                MaterialBox[i] = recipeMat;
                                break;
                            }
                        }
                        //素材が足りないときは無効化
                        if (MaterialBox[i] == null) {
                            IsNotEnoughMaterial = true;
                            item.transform.Find("Character").GetComponent<UISprite>().color = Color.gray;
                            item.transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.gray;
                            item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().color = Color.gray;
                        }
                        else {
                            item.transform.Find("Character").GetComponent<UISprite>().color = Color.white;
                            item.transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.white;
                            item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().color = Color.white;
                        }
                    }
                    break;
                case MasterData.RecipeItemKind.Equip:           //装備素材(運営意図として実装していない)
                    // Because this sets IsNotEnoughMaterial and this row has already cleared
                    // IsNoMaterialRecipe, the start button stays disabled for any recipe that
                    // contains an Equip material.
                    IsNotEnoughMaterial = true; //即時、素材が足りないと言うことにして錬金させない
                    item.transform.Find("Character").gameObject.SetActive(false);
                    break;
                case MasterData.RecipeItemKind.Ability:         //アビリティ素材
                    // Ability materials follow the weapon rules, except that owned items must have
                    // the ability Kind.
                    m_unit_ability ab = MasterData.UnitAbilityData[mID];
                    item.transform.Find("ItemIcon").gameObject.SetActive(true);
                    item.transform.Find("ItemIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
                    item.transform.Find("ItemIcon").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName((int)MasterData.RecipeItemKind.Ability, mID);
                    item.transform.Find("Character").gameObject.SetActive(false);
                    item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName((int)MasterData.RecipeItemKind.Ability, ab.Id);

                    if (MaterialBox[i] == null) {
                        foreach (KeyValuePair<string, u_item> pair in MenuCommon.UserItem.PossData) {
                            // The item must have the ability Kind and an Iid equal to mID. A plain
                            // Iid match with another kind is not enough.
                            if (pair.Value.Kind == (int)MasterData.ItemKind.Ability && pair.Value.Iid == mID)
                            {
                                if (isAlreadySelectedMaterialBox(pair.Value.Id, false) != -1) continue;

                                bool beUsing = false;
                                foreach (u_item nonMat in NonMaterialList_Item) {
                                    if (pair.Value == nonMat) {
                                        beUsing = true;
                                        break;
                                    }
                                }
                                if (beUsing) continue;

                                RecipeMaterial recipeMat = new RecipeMaterial();
                                recipeMat.IsCharacter = false;
                                recipeMat.IsItem = true;
                                recipeMat.ItemData = pair.Value;

                                MaterialBox[i] = recipeMat;
                                break;
                            }
                        }
                        //素材が足りないときは無効化
                        if (MaterialBox[i] == null) {
                            IsNotEnoughMaterial = true;
                            item.transform.Find("Character").GetComponent<UISprite>().color = Color.gray;
                            item.transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.gray;
                            item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().color = Color.gray;
                        }
                        else {
                            item.transform.Find("Character").GetComponent<UISprite>().color = Color.white;
                            item.transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.white;
                            item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().color = Color.white;
                        }
                    }
                    break;
                case MasterData.RecipeItemKind.Drop:            //ドロップ証
                    // A drop proof shows only an icon named from mID, on whatever atlas the
                    // template holds. No slot is filled and no owned item is searched.
                    item.transform.Find("ItemIcon").gameObject.SetActive(true);
                    item.transform.Find("ItemIcon").GetComponent<UISprite>().spriteName = string.Format("Slot_Drop_{0}", mID);
                    item.transform.Find("Character").gameObject.SetActive(false);
                    break;
                case MasterData.RecipeItemKind.Class:           //転職素材
                    // The icon comes from the first master character whose Cid equals mID. Owned
                    // characters, however, are matched by getGid() equal to mID with level at
                    // least cost. If no master entry matches, the row shows no icon and no
                    // auto-fill is attempted.
                    foreach (KeyValuePair<int, m_unit_character> pair in MasterData.UnitCharacterData) {
                        if (pair.Value.Cid == mID)
                        {
                            chara = pair.Value;
                            break;
                        }
                    }
                    if (chara != null) {
                        item.transform.Find("Character").gameObject.SetActive(true);
                        item.transform.Find("Character").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
                        item.transform.Find("Character").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", chara.Gid);
                        item.transform.Find("ItemIcon").gameObject.SetActive(false);
                        item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName((int)MasterData.RecipeItemKind.Character, chara.Id);

                        if (MaterialBox[i] == null) {
                            foreach (KeyValuePair<string, u_character> pair in MenuCommon.UserUnit.PossData) {
                                // Class materials match on the owned character's Gid rather than
                                // its Cid, so any owned character of that Gid at the required
                                // level can fill the slot.
                                if (pair.Value.getGid() == mID && pair.Value.Lv >= cost)//GIDで判定
                                {
                                    if (isAlreadySelectedMaterialBox(pair.Value.Id, true) != -1) continue;

                                    bool beUsing = false;
                                    foreach (u_character nonMat in NonMaterialList_Character) {
                                        if (pair.Value == nonMat) {
                                            beUsing = true;
                                            break;
                                        }
                                    }
                                    if (beUsing) continue;

                                    RecipeMaterial recipeMat = new RecipeMaterial();
                                    recipeMat.IsCharacter = true;
                                    recipeMat.IsItem = false;
                                    recipeMat.CharacterData = pair.Value;

                                    MaterialBox[i] = recipeMat;
                                    break;
                                }
                            }
                            if (MaterialBox[i] == null)  {
                                IsNotEnoughMaterial = true;
                                item.transform.Find("Character").GetComponent<UISprite>().color = Color.gray;
                                item.transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.gray;
                                item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().color = Color.gray;
                            }
                            else {
                                item.transform.Find("Character").GetComponent<UISprite>().color = Color.white;
                                item.transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.white;
                                item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().color = Color.white;
                            }
                        }
                    }
                    break;
                case MasterData.RecipeItemKind.MaterialObject:      //マテリアル素材
                    // Material-object ingredients follow the same rules as weapons and abilities,
                    // but owned items must have the Material Kind.
                    m_unit_material mm = MasterData.UnitMaterialData[mID];
                    item.transform.Find("ItemIcon").gameObject.SetActive(true);
                    item.transform.Find("ItemIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
                    item.transform.Find("ItemIcon").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName((int)MasterData.RecipeItemKind.MaterialObject, mID);
                    item.transform.Find("Character").gameObject.SetActive(false);
                    item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName((int)MasterData.RecipeItemKind.MaterialObject, mm.Id);

                    if (MaterialBox[i] == null) {
                        foreach (KeyValuePair<string, u_item> pair in MenuCommon.UserItem.PossData) {
                            if (pair.Value.Kind == (int)MasterData.ItemKind.Material && pair.Value.Iid == mID) {
                                if (isAlreadySelectedMaterialBox(pair.Value.Id, false) != -1) continue;

                                bool beUsing = false;
                                foreach (u_item nonMat in NonMaterialList_Item) {
                                    if (pair.Value == nonMat) {
                                        beUsing = true;
                                        break;
                                    }
                                }
                                if (beUsing) continue;

                                RecipeMaterial recipeMat = new RecipeMaterial();
                                recipeMat.IsCharacter = false;
                                recipeMat.IsItem = true;
                                recipeMat.ItemData = pair.Value;

                                MaterialBox[i] = recipeMat;
                                break;
                            }
                        }
                        //素材が足りないときは無効化
                        if (MaterialBox[i] == null) {
                            IsNotEnoughMaterial = true;
                            item.transform.Find("Character").GetComponent<UISprite>().color = Color.gray;
                            item.transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.gray;
                            item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().color = Color.gray;
                        }
                        else {
                            item.transform.Find("Character").GetComponent<UISprite>().color = Color.white;
                            item.transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.white;
                            item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().color = Color.white;
                        }
                    }
                    break;
            }
        }

        alchemyItemTemplate.SetActive(false);//テンプレートは非表示に戻す

        //元素消費チェック
        AlchemyCost = new List<uint>();
        // AlchemyCost is rebuilt from the recipe on every visit. The two loops below read indices
        // 0 to 5, so the recipe must list at least six element costs.
        for (int i = 0; i < recipe.ElementCost.Count; i++) {
            AlchemyCost.Add((uint)recipe.ElementCost[i]);
        }
        for (int i = 0; i < 6; i++) {
            alchemyElementCost[i].GetComponent<UILabel>().text = AlchemyCost[i].ToString();
        }
        bool isEECNoEx = false;  //元素不足
        // Any single element whose cost exceeds the player's amount blocks alchemy. A cost of 10
        // against 8 held sets the flag, while 8 against 8 does not.
        for (int i = 0; i < 6; i++) {
            if ((int)AlchemyCost[i] > MenuCommon.UserPoint.Element[i]) {
                isEECNoEx = true;
                break;
            }
        }

        //ボタン・エラー表示の設定
        alchemyStartButton.transform.Find("ButtonText").GetComponent<UILabel>().text = "錬金する";
        // The "no materials used" text is shown only when every entry in the recipe's material
        // kinds is None.
        GameObject noMatText = alchemyMenuObject.transform.Find("FusionMaterialWindow/NoUseMaterialText").gameObject;
        noMatText.SetActive(IsNoMaterialRecipe);

        // The checks run in priority order and only the first one that fails sets the error:
        // element shortage, then base stock shortage, then isMaterialBoxBlank on a recipe that has
        // materials, then any shortage flagged by the rows.
        if (isEECNoEx)//元素不足表記
        {
            alchemyStartButton.GetComponent<UIButton>().isEnabled = false;
            alchemyErrorText.SetActive(true);
            alchemyErrorText.GetComponent<UILabel>().text = "元素が不足しています";
        }
        else if (isCurrentStockNumInsufficient)//ストック数不足判定
        {
            alchemyStartButton.GetComponent<UIButton>().isEnabled = false;
            alchemyErrorText.SetActive(true);
            alchemyErrorText.GetComponent<UILabel>().text = "素材が不足しています";
        }
        else if (isMaterialBoxBlank() && !IsNoMaterialRecipe)//素材なしレシピ以外は、全て素材を設定していないとだめ
        {
            // Both branches disable the button. Which message is shown depends on
            // IsSpecialAlchemy.
            if (IsSpecialAlchemy) {
                alchemyStartButton.GetComponent<UIButton>().isEnabled = false;
                alchemyErrorText.SetActive(true);
                alchemyErrorText.GetComponent<UILabel>().text = "素材が不足しています";
            }
            else {
                alchemyStartButton.GetComponent<UIButton>().isEnabled = false;
                alchemyErrorText.SetActive(true);
                alchemyErrorText.GetComponent<UILabel>().text = "素材が設定されていません";
            }
        } 
        else if (IsNotEnoughMaterial  && !IsNoMaterialRecipe)//素材なしレシピ以外は、全て素材を足りない状態にしてはだめ
         {
            // IsNotEnoughMaterial is set by rows that auto-fill could not fill and by any Equip
            // row.
            alchemyStartButton.GetComponent<UIButton>().isEnabled = false;
            alchemyErrorText.SetActive(true);
            alchemyErrorText.GetComponent<UILabel>().text = "素材が不足しています";
        }
        else//ボタン有効化
        {
            // Every check passed, so the button is enabled and any error text from an earlier
            // visit is hidden.
            alchemyStartButton.GetComponent<UIButton>().isEnabled = true;
            alchemyErrorText.SetActive(false);
        }

        //位置調整
        if (alchemyErrorText.activeSelf) {
            // This screen places the error text at its own position, applied only while the text
            // is visible.
            alchemyErrorText.transform.localPosition = ExAlchemyErrorTextPosition;
        }

        //スクロール位置のリセット
        scrollReset();
    }
}
