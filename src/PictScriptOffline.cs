using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The offline picross-board list (body scene "Offline_Pict_Check"): one entry per board of the
/// local database with its clear mark, the detail window on a tap and, on its yes button, the
/// board played in the laid-over "Prs_PicrossMain" scene. PicrossMain keeps the record
/// (SaveOfflineData) and comes back here.
/// </summary>
public class PictScriptOffline : BodyMenuBase
{
	public static GameObject pictScriptOfflineObj;

	// 盤面の配置 (1行4枚)
	static readonly Vector3 PictItemBasePosition = new Vector3(-230f, 50f, 0f);
	const float PictItemSetOffsetWidth = 147f;
	const float PictItemSetOffsetHeight = -144f;
	const int PictItemSetSideNum = 4;

	// 盤面リストの親
	public GameObject itemListObject;

	// 詳細ウィンドウで選んだ盤面 (m_pictlogica の Id)
	private int selectPictId;

	void Awake()
	{
		pictScriptOfflineObj = gameObject;
		// Scene files are not written: the root takes its scene's name (the menu finds it so) and
		// an anchor.
		gameObject.name = "Offline_Pict_Check";
		new GameObject("Anchor", typeof(UIAnchor)).transform.parent = transform;

		if (PictResData.mondaiData == null)
		{
			PictResData.mondaiData = new PictResData.MondaiData();
		}
	}

	public override GameObject Initialize()
	{
		return gameObject;
	}

	// 盤面リストを作り直す
	private void setPictlogicaItem()
	{
		MainMenuScriptOffline.mainMenuOffline.changeCategory(MenuCommon.MenuType.Pictlogica);
		MainMenuScriptOffline.mainMenuOffline.setUI(MenuCommon.UI_OFFLINE.Categorie | MenuCommon.UI_OFFLINE.ReturnButton | MenuCommon.UI_OFFLINE.ScrollActivity | MenuCommon.UI_OFFLINE.PictDispNum);
		MainMenuScriptOffline.mainMenuOffline.updatePictDispNum(OfflineCommon.pictClearNum(), OfflineCommon.pictNum());

		for (int i = itemListObject.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(itemListObject.transform.GetChild(i).gameObject);
		}
		int count = 0;
		foreach (KeyValuePair<int, PlateData> kv in MenuCommon.PlateDataDict)
		{
			loadPlate(kv.Value, count++);
		}
	}

	// 盤面を一つ作る (名前 "PictItem<PictId>"、タップで詳細)
	private GameObject loadPlate(PlateData plate, int count)
	{
		GameObject item = new GameObject("PictItem" + plate.PictId);
		item.transform.parent = itemListObject.transform;
		// Four boards a row, placed as in the online list.
		item.transform.localPosition = new Vector3(PictItemBasePosition.x + PictItemSetOffsetWidth * (count % PictItemSetSideNum),
		                                           PictItemBasePosition.y + PictItemSetOffsetHeight * (count / PictItemSetSideNum),
		                                           PictItemBasePosition.z);

		GameObject number = new GameObject("Number");
		number.transform.parent = item.transform;
		number.AddComponent<UILabel>().text = "No." + plate.DispId.ToString("000");

		GameObject clear_icon = new GameObject("PictClearIcon");
		clear_icon.transform.parent = item.transform;
		clear_icon.AddComponent<UISprite>().spriteName = plate.IsPerfect ? "Menu_GoldClear_0" : "Menu_SilverClear_0";
		clear_icon.SetActive(plate.IsClear);

		item.AddComponent<BoxCollider>();
		UIButtonMessage message = item.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.functionName = "selectPlate";
		return item;
	}

	// 盤面をタップ: 詳細ウィンドウ (はい で開始)
	private void selectPlate(GameObject item)
	{
		SoundDrv.PlaySe("se1001");
		selectPictId = int.Parse(item.name.Substring("PictItem".Length));
		MainMenuScriptOffline.mainMenuOffline.dispMenuInputMask();
		MainMenuScriptOffline.mainMenuOffline.dispMenuWindowDetail(selectPictId, MasterData.PictlogicaData[selectPictId].Title, null, Vector2.zero, gameObject, "playPictlogica");
	}

	// 盤面を開始
	private void playPictlogica()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScriptOffline.mainMenuOffline.closeMenuWindowDetail();

		m_pictlogica pict = MasterData.PictlogicaData[selectPictId];
		PictResData.mondaiData.id = pict.Id;
		PictResData.mondaiData.dispId = pict.DispId;
		PictResData.mondaiData.title = pict.Title;
		PictResData.mondaiData.size = pict.Size;
		PictResData.mondaiData.isFirst = false;
		PictResData.prs = null;
		StartCoroutine(PictLoad.LoadAssets());
		OfflineDeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Prs_PicrossMain");
	}
}
