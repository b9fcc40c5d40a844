/// <summary>
/// Builds a scrollable list of mail items from Friend_Main.mailList by cloning a template object
/// into a grid. It then points the shared delete window's buttons and the sell-mode button at this
/// object through UIButtonMessage function names. OnStart destroys the old items, clones one item
/// per mail and starts Reset, which waits a frame before laying out the grid and restoring a saved
/// scroll position. Delete mode lives in the static is_deleteMode: push_deleteSetUp turns it on,
/// deletewindow_cancel turns it off, and deletewindow_delete passes the delete on to Friend_Main by
/// SendMessage.
/// </summary>
public class Friend_MailList : UnityEngine.MonoBehaviour
{
	public void OnStart()
	{
		Utility.Log("Mail List Init");
		int childCount = this.gridObj.transform.childCount;
		if (childCount > 0)
		{
			// Destroy only takes effect at the end of the frame, so the old items still count as
			// children until then; Reset's one-frame wait comes before its Reposition.
			for (int i = childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.Destroy(this.gridObj.transform.GetChild(i).gameObject);
			}
		}
		Friend_MailList.is_deleteMode = false;
		// With no mail the method returns early, so the delete window buttons, the sell-mode
		// button and Reset are not set up.
		if (Friend_Main.mailList.Count <= 0)
		{
			this.originalObj.SetActive(false);
			return;
		}
		// The template is activated only while cloning so the clones start active, then hidden so
		// only the clones show.
		this.originalObj.SetActive(true);
		for (int j = 0; j < Friend_Main.mailList.Count; j++)
		{
			this.makeContents(j, Friend_Main.mailList[j]);
		}
		this.originalObj.SetActive(false);
		Friend_FriendDragContents.isClick = false;
		this.panelObj.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		UIButtonMessage component = MainMenuScript.DeleteWindowObject.transform.Find("CancelButton").GetComponent<UIButtonMessage>();
		component.target = this.gameObject;
		component.functionName = "deletewindow_cancel";
		component = MainMenuScript.DeleteWindowObject.transform.Find("DeleteButton").GetComponent<UIButtonMessage>();
		component.target = this.gameObject;
		component.functionName = "deletewindow_delete";
		// The sell-mode button is reused as the delete-mode entry: its target, function name and
		// label are overwritten here.
		MainMenuScript.addUI(MenuCommon.UI.SellModeButton, MenuCommon.UI2.None);
		MainMenuScript.SellModeButtonObject.GetComponent<UIButtonMessage>().target = this.gameObject;
		MainMenuScript.SellModeButtonObject.GetComponent<UIButtonMessage>().functionName = "push_deleteSetUp";
		MainMenuScript.SellModeButtonObject.transform.Find("ButtonText").GetComponent<UILabel>().text = "削除";
		// Started by string name, so the name must match the Reset method.
		base.StartCoroutine("Reset");
	}

	private void Update()
	{
		// Escape leaves delete mode only if no menu window is open and EscapekeyEnabled is false,
		// which push_deleteSetUp sets. update_cancel is cleared every frame, so setting it skips
		// one check.
		if (!Friend_MailList.update_cancel && UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape) && !MainMenuScript.IsMenuWindowDisplay && Friend_MailList.is_deleteMode && !MainMenuScript.EscapekeyEnabled)
		{
			this.deletewindow_cancel();
		}
		Friend_MailList.update_cancel = false;
	}

	private System.Collections.IEnumerator Reset()
	{
		int cnt = 0;
		// Yields once, so the layout below runs one frame later.
		while (cnt < 1)
		{
			cnt++;
			yield return cnt;
		}
		this.panelObj.transform.localPosition = UnityEngine.Vector3.zero;
		this.gridObj.GetComponent<UIGrid>().Reposition();
		this.panelObj.GetComponent<BodyCommonDraggableSetting>().clippingReset();
		// The key carries the page number; page 2 gives "Friend_MailList2".
		this.panelObj.GetComponent<BodyCommonDraggableSetting>().scrollSaveKeyword = "Friend_MailList" + Friend_Main.mail_now_page;
		this.panelObj.GetComponent<BodyCommonDraggableSetting>().autoScrollSaveEnable = true;
		// After a multi-delete the scroll comes from a separate key, and the flag is cleared so
		// the next rebuild uses the page key.
		if (!Friend_Main.multi_delete)
		{
			this.panelObj.GetComponent<BodyCommonDraggableSetting>().loadScrollLater("Friend_MailList" + Friend_Main.mail_now_page, 2);
		}
		else
		{
			this.panelObj.GetComponent<BodyCommonDraggableSetting>().loadScrollLater("Friend_MailList_Delete", 2);
			Friend_Main.multi_delete = false;
		}
		MainMenuScript.setScrollBarLength(this.panelObj.GetComponent<BodyCommonDraggableSetting>());
		yield break;
	}

	private void makeContents(int index, Friend_Main.Mail mDat)
	{
		UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.originalObj);
		gameObject.transform.parent = this.gridObj.transform;
		// Temporary spot (index 3 gives y 600); the grid's Reposition in Reset sets the final
		// layout.
		gameObject.transform.localPosition = new UnityEngine.Vector3(1000f, (float)(200 * index), 0f);
		gameObject.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
		gameObject.name = "MailItem" + index;
		gameObject.GetComponent<Friend_MailDragContents>().setData(mDat);
	}

	private void deletewindow_cancel()
	{
		Friend_MailList.is_deleteMode = false;
		MainMenuScript.EscapekeyEnabled = true;
		int childCount = this.gridObj.transform.childCount;
		if (childCount > 0)
		{
			// Every item gets setSelect whatever its state, and the ids collected in delete mode
			// are then dropped.
			for (int i = 0; i < childCount; i++)
			{
				this.gridObj.transform.GetChild(i).gameObject.GetComponent<Friend_MailDragContents>().setSelect();
			}
		}
		Friend_Main.deleteIdList.Clear();
		MainMenuScript.addUI(MenuCommon.UI.SellModeButton, MenuCommon.UI2.None);
		MainMenuScript.removeUI(MenuCommon.UI.DeleteWindow, MenuCommon.UI2.None);
		// The page change button comes back only when mail_next_page is above 1.
		if (Friend_Main.mail_next_page > 1)
		{
			MainMenuScript.addUI(MenuCommon.UI.None, MenuCommon.UI2.PageChangeButton);
		}
		JalvodexUtility.PlaySE_OK();
	}

	private void deletewindow_delete()
	{
		// Neither is_deleteMode nor deleteIdList is reset here; Friend_Main receives the request
		// by method name.
		Friend_Main.GobjMyself.SendMessage("deleteMultiMail");
		MainMenuScript.EscapekeyEnabled = true;
	}

	private void push_deleteSetUp()
	{
		Friend_MailList.is_deleteMode = true;
		MainMenuScript.EscapekeyEnabled = false;
		Friend_Main.deleteIdList.Clear();
		// The id list was just emptied, so 0 is passed and the Delete button starts disabled until
		// an item is picked.
		MainMenuScript.updateDeleteWindow(Friend_Main.deleteIdList.Count);
		MainMenuScript.removeUI(MenuCommon.UI.SellModeButton, MenuCommon.UI2.None);
		MainMenuScript.removeUI(MenuCommon.UI.None, MenuCommon.UI2.PageChangeButton);
		MainMenuScript.addUI(MenuCommon.UI.DeleteWindow, MenuCommon.UI2.None);
		MainMenuScript.DeleteWindowObject.transform.Find("DeleteButton").GetComponent<UIButton>().isEnabled = false;
		int childCount = this.gridObj.transform.childCount;
		if (childCount > 0)
		{
			for (int i = 0; i < childCount; i++)
			{
				this.gridObj.transform.GetChild(i).gameObject.GetComponent<Friend_MailDragContents>().setUnSelect();
			}
		}
		JalvodexUtility.PlaySE_OK();
	}

	public UnityEngine.GameObject originalObj;

	public UnityEngine.GameObject panelObj;

	public UnityEngine.GameObject gridObj;

	public static bool update_cancel = false;

	public static bool is_deleteMode = false;
}
