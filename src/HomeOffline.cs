/*
 * Runs the offline home screen. Awake publishes this instance through static fields, names its
 * object and builds an anchor holding three buttons, each wired to a select handler. The init
 * routine sets the main menu's UI and category, blanks two texts and shows the pictClearNum and
 * pictNum counts. Each handler plays a sound and asks the main menu to swap to another screen,
 * passing the method and argument to use there.
 */
using UnityEngine;

public class HomeOffline : BodyMenuBase {

	public static HomeOffline HomeTarget;
	public static GameObject HomeOfflineObj;

	public UILabel pictNumLabel;
	public UILabel clearNumLabel;

	//--------------------------------------------------
	// Awake
	//--------------------------------------------------
	void Awake () {
		// Both statics stay null until this Awake runs, and a second instance would overwrite
		// them.
		HomeOfflineObj = gameObject;
		HomeTarget = this;
		// Scene files are not written: the root takes its scene's name (the menu finds it so), an
		// anchor and the buttons of the three screens.
		gameObject.name = "Offline_Home";
		GameObject anchor = new GameObject("Anchor", typeof(UIAnchor));
		anchor.transform.parent = transform;
		// The last argument of each call is the name of a handler in this class, so renaming a
		// handler means changing its string here too.
		TitleOffline.addButton("PictlogicaButton", anchor, gameObject, "selectPictlogica");
		TitleOffline.addButton("MemoriaListButton", anchor, gameObject, "selectMemoriaList");
		TitleOffline.addButton("ItemListButton", anchor, gameObject, "selectItemList");
	}

	public override GameObject Initialize( ){
		return gameObject;
	}

	private void initHomeOffline() {

		// メインメニューのセッティング
		MainMenuScriptOffline.mainMenuOffline.setUI (
			MenuCommon.UI_OFFLINE.Categorie | 
			MenuCommon.UI_OFFLINE.ScrollActivity |
			MenuCommon.UI_OFFLINE.TitleButton
			);

		// カテゴリ名
		MainMenuScriptOffline.mainMenuOffline.changeCategory (MenuCommon.MenuType.OfflineHome);
		// タイトルヘルプ窓の名前
		MainMenuScriptOffline.mainMenuOffline.updateMaterialWindow( string.Empty );
		// サブカテゴリー名
		MainMenuScriptOffline.mainMenuOffline.setSubCategoryName( string.Empty );

		// ページ数の初期化
		clearNumLabel.text = OfflineCommon.pictClearNum().ToString();
		pictNumLabel.text = OfflineCommon.pictNum().ToString();
	}

	/// <summary>
	/// The four flags match across all three handlers. Only this screen gets a null argument.
	/// </summary>
	private void selectPictlogica() {

		// SEを鳴らす
		SoundDrv.PlaySe("se1001");

		// 画面を切り替える
		MainMenuScriptOffline.mainMenuOffline.changeBodyMenu(
			"Offline_Pict_Check", 
			PictScriptOffline.pictScriptOfflineObj, 
			"setPictlogicaItem", 
			null, 
			false, 
			true, 
			false, 
			false);
	}

	/// <summary>
	/// Memoria and item lists share one screen and setItemList, and only the category in the index
	/// set tells them apart.
	/// </summary>
	private void selectMemoriaList() {

		// SEを鳴らす
		SoundDrv.PlaySe("se1001");

		// 画面を切り替える
		MainMenuScriptOffline.mainMenuOffline.changeBodyMenu(
			"Offline_ItemList", 
			ItemListScriptOffline.itemListOfflineObj, 
			"setItemList", 
			new Menu_ItemListScript.ItemListCategoryIndexSet( MenuCommon.ItemCatalogCategory.CharacterList ), 
			false, 
			true, 
			false, 
			false);
	}

	private void selectItemList() {

		// SEを鳴らす
		SoundDrv.PlaySe("se1001");

		// 画面を切り替える
		MainMenuScriptOffline.mainMenuOffline.changeBodyMenu(
			"Offline_ItemList", 
			ItemListScriptOffline.itemListOfflineObj, 
			"setItemList", 
			new Menu_ItemListScript.ItemListCategoryIndexSet( MenuCommon.ItemCatalogCategory.ItemList ), 
			false, 
			true, 
			false, 
			false);
	}

}
