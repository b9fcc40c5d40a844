/*
 * Wraps single server calls for setting the user name and title, creating an account, logging in,
 * checking for updates and recovering stamina. Each class attaches an API_Access component to its
 * own GameObject, posts a dictionary of parameters, and gets the reply through a success delegate
 * and a failure delegate. Success handlers copy reply fields into the shared MenuCommon user
 * state, and most classes then destroy their GameObject to finish. On a transport failure a dialog
 * is shown with this object and the name "retry", so the same request can be sent again from the
 * stored arguments. Info_setname also exposes static finish and error flags for callers to poll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Info_setname : API_ActionBase
{
    private API_Access apiAccessor;
    private Dictionary<string, object> postData;

    private string setName;
    private int setTitleID;

    /// <summary>
    /// These flags are static, so they describe the most recent request made by any Info_setname
    /// instance, not by this one.
    /// </summary>
    private static bool isFinish;
    private static bool isNG;

    public static bool IsFinish { get { return isFinish; } }
    public static bool IsNG { get { return isNG; } }

    /// <summary>
    /// Clears both flags without sending anything, so a caller can drop a stale result before it
    /// starts polling.
    /// </summary>
    public static void Initialize()
    {
        isFinish = false;
        isNG = false;
    }

    /// <summary>
    /// The name and title are stored so that retry can resend them unchanged. A call that omits the
    /// title posts 0. Each call adds a new API_Access component, including calls made through
    /// retry.
    /// </summary>
    public void startSet(string set_name, int set_title = 0)
    {
        isFinish = false;
        isNG = false;

        setName = set_name;
        setTitleID = set_title;

        apiAccessor = gameObject.AddComponent<API_Access>();
        postData = new Dictionary<string, object>();
        postData.Add("name", setName);
        postData.Add("title", setTitleID);

        apiAccessor.StartAccess(DefineURL.Info_setname, postData, new DelegateSuccess(setSccess), new DelegateFailure(setFailure), false, false);
    }

    /// <summary>
    /// Only keys present in the reply are applied, so a reply without "title" leaves NowTitle as it
    /// was. isFinish is raised here and raised again in cleanup.
    /// </summary>
    private void setSccess(Dictionary<string, object> ret_data)
    {
        if (ret_data.ContainsKey("name"))
        {
            MenuCommon.UserCore.UserName = Convert.ToString(ret_data["name"]);
        }

        if (ret_data.ContainsKey("title"))
        {
            MenuCommon.UserCore.NowTitle = Convert.ToInt32(ret_data["title"]);
        }

        isFinish = true;
        MainMenuScript.MenuUINumUpdate = true;

        cleanup();
    }

    /// <summary>
    /// A reply carrying "errorCode" counts as a final refusal: both flags are set, any returned
    /// title is still applied, and the object is destroyed. Without that key a retry dialog is
    /// shown instead and the object is kept alive for retry, so isFinish stays false in the
    /// meantime.
    /// </summary>
    private void setFailure(Dictionary<string, object> ret_data)
    {

		if (ret_data.ContainsKey("errorCode")) {
						isFinish = true;
						isNG = true;
				if (ret_data.ContainsKey ("title")) {
						MenuCommon.UserCore.NowTitle = Convert.ToInt32 (ret_data ["title"]);
				}

						cleanup ();
				} else {
            // リトライ
			Utility.dispUtilityWindow(
				MenuCommon.WindowType.OK,
				MenuCommon.WindowTextDataDict[67],
				Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
		}
    }

    /// <summary>
    /// HideUtilityWindow also closes a retry dialog that may still be open. Destroying the
    /// GameObject removes this component and its API_Access, so nothing on it should be touched
    /// afterward.
    /// </summary>
    private void cleanup()
    {
        isFinish = true;
        Utility.HideUtilityWindow();
        Destroy(gameObject);
    }

    /// <summary>
    /// The dialog is hidden before resending, and startSet resets both flags before it posts the
    /// stored name and title again.
    /// </summary>
    private void retry()
    {
        Utility.HideUtilityWindow();
        startSet(setName, setTitleID);
    }
}

/// <summary>
/// Posts an empty body while the indicator runs. On success it moves the downloading flow to the
/// name-input step. On failure the indicator stays up behind the retry dialog.
/// </summary>
public class Login_create : API_ActionBase
{
    private API_Access apiAccessor;
    private Dictionary<string, object> postData;

    public void startCreate()
    {
        startIndicator();

        apiAccessor = gameObject.AddComponent<API_Access>();
        postData = new Dictionary<string, object>();

        apiAccessor.StartAccess(DefineURL.Login_create, postData, new DelegateSuccess(createSccess), new DelegateFailure(createFailure), true, false);
    }

    private void createSccess(Dictionary<string, object> ret_data)
    {
        Utility.Log("User create success.");
        // The phase is set before dispNameInput is called, so the downloading script is already in
        // the NameInput phase when the input appears.
        Menu_DownloadingScript.FlowPhase = Menu_DownloadingScript.DLMenuPhase.NameInput;

        Menu_DownloadingScript.DownloadingScriptObject.GetComponent<Menu_DownloadingScript>().dispNameInput();
        cleanup();
    }

    private void createFailure(Dictionary<string, object> ret_data)
    {
        // リトライ
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			MenuCommon.WindowTextDataDict[67],
			Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
    }

    /// <summary>
    /// endIndicator is called only here, so the indicator started in startCreate ends only after a
    /// successful reply.
    /// </summary>
    private void cleanup()
    {
        Utility.HideUtilityWindow();
        endIndicator();
        Destroy(gameObject);
    }

    /// <summary>
    /// startCreate calls startIndicator again on every retry.
    /// </summary>
    private void retry()
    {
        Utility.HideUtilityWindow();
        startCreate();
    }
}

/// <summary>
/// Derives from MonoBehaviour rather than API_ActionBase. Both callbacks only write a log line and
/// never destroy the object, so this component and its API_Access stay on the GameObject.
/// </summary>
public class Login_login : MonoBehaviour
{
    private API_Access apiAccessor;
    private Dictionary<string, object> postData;

    public void startLogin(int id)
    {
        apiAccessor = gameObject.AddComponent<API_Access>();
        postData = new Dictionary<string, object>();
        postData.Add("id", id);

        apiAccessor.StartAccess(DefineURL.Login_login, postData, new DelegateSuccess(loginSccess), new DelegateFailure(loginFailure), false, false);
    }

    private void loginSccess(Dictionary<string, object> ret_data)
    {
        Utility.Log("login success");
    }

    private void loginFailure(Dictionary<string, object> ret_data)
    {
        Utility.Log("login failure");
    }
}

public class Login_updatecheck : MonoBehaviour
{
    private API_Access apiAccessor;
    private Dictionary<string, object> postData;

    /// <summary>
    /// The five identifiers are posted under the short keys os, app_id, ast_id, mst_id and mnt_id.
    /// The reply is only logged.
    /// </summary>
    public void startUpdateCheck(int os_type, int app_id, int asset_id, int master_id, int maintenance_id)
    {
        apiAccessor = gameObject.AddComponent<API_Access>();
        postData = new Dictionary<string, object>();
        postData.Add("os", os_type);
        postData.Add("app_id", app_id);
        postData.Add("ast_id", asset_id);
        postData.Add("mst_id", master_id);
        postData.Add("mnt_id", maintenance_id);

        apiAccessor.StartAccess(DefineURL.Login_updatecheck, postData, new DelegateSuccess(updateCheckSuccess), new DelegateFailure(updateCheckFailure), false, false);
    }

    private void updateCheckSuccess(Dictionary<string, object> ret_data)
    {
        Utility.Log("update-check success");
    }

    private void updateCheckFailure(Dictionary<string, object> ret_data)
    {
        Utility.Log("update-check failure");
    }
}

public class Param_staminarecovery : API_ActionBase
{
    private API_Access apiAccessor;
    private Dictionary<string, object> postData;

    private bool isSpecial;
    private int groupID;
    private int questLv;

    /// <summary>
    /// The arguments are kept for retry. The bool is sent as the integer 1 or 0 under "special".
    /// </summary>
    public void startSet(bool is_special, int group_id, int lv)
    {
        apiAccessor = gameObject.AddComponent<API_Access>();
        postData = new Dictionary<string, object>();

        isSpecial = is_special;
        groupID = group_id;
        questLv = lv;

        if (is_special)
        {
            postData.Add("special", 1);
        }
        else
        {
            postData.Add("special", 0);
        }

        postData.Add("group", group_id);
        postData.Add("lv", lv);


        apiAccessor.StartAccess(DefineURL.Param_staminarecovery, postData, new DelegateSuccess(setSccess), new DelegateFailure(setFailure), false, false);
    }

    /// <summary>
    /// The server can report an error inside a successful reply through "errorCode". Stamina, use
    /// time, gem and item stock are applied before the error is checked, so any values the reply
    /// carries are stored even when there is an error.
    /// </summary>
    private void setSccess(Dictionary<string, object> ret_data)
    {
        bool is_error = false;
        int error_code = 0;

        if (ret_data.ContainsKey("errorCode"))
        {
            error_code = Convert.ToInt32(ret_data["errorCode"]);
            is_error = true;
        }

        if (ret_data.ContainsKey("stamina"))
        {
            MenuCommon.UserCore.Stamina = Convert.ToInt32(ret_data["stamina"]);
        }
        if (ret_data.ContainsKey("use_time"))
        {
            DateTime use_time;
            // An unparsable "use_time" clears StaminaUseTime to null. A reply without the key
            // leaves it unchanged.
            if (DateTime.TryParse(Convert.ToString(ret_data["use_time"]), out use_time))
            {
                MenuCommon.UserCore.StaminaUseTime = use_time;
            }
            else
            {
                MenuCommon.UserCore.StaminaUseTime = null;
            }
        }

        if (ret_data.ContainsKey("gem"))
        {
            MenuCommon.UserPoint.Gem = Convert.ToInt32(ret_data["gem"]);
        }

        if (ret_data.ContainsKey("use_scrip_iid"))
        {
            // アイテム数変更
            int item_data_id = Convert.ToInt32(ret_data["use_scrip_iid"]);
            // When "use_scrip_iid" is present, "upd_scrip_num" must be present too, or the
            // dictionary indexer throws.
            uint item_num = Convert.ToUInt32(ret_data["upd_scrip_num"]);

            MenuCommon.UserItem.setStock(item_data_id, item_num);
        }

        // ジェムパック解放
        bool is_gem_open = false;
        if (ret_data.ContainsKey("gem_open"))
        {
            // Only the value 1 counts as true. Any other number leaves the gem pack closed.
            is_gem_open = Convert.ToInt32(ret_data["gem_open"]) == 1 ? true : false;
        }


        // Code 1 with the gem pack open offers gotoShop or closeWindow. Without it, only
        // closeWindow is offered. Code 2 shows a dialog with no target object. Any other code
        // shows nothing. Only the code-1 dialogs lead on to cleanup, through gotoShop or
        // closeWindow.
        if (is_error)
        {
            switch (error_code)
            {
                case 1:     // ジェム不足
                    if (is_gem_open)
                    {
                        MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[14], Vector2.zero, gameObject, "gotoShop", "ショップへ", gameObject, "closeWindow", "とじる", false, "プレミアムメモリアを返喚する");
                    }
                    else
                    {
                        MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[14], Vector2.zero, gameObject, "closeWindow", "とじる", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
                    }
                    break;
                case 2:     // スタミナフルスタミナ回復量０
                    MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[66], Vector2.zero, null, null, "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
                    break;
            }

            MainMenuScript.closeMenuInputMask();
        }
        else
        {
            // スタミナ回復アイテム使用成功
            if (ret_data.ContainsKey("is_max"))
            {
                // Whether "is_max" is present picks the message, whatever its value. Both branches
                // raise MenuUINumUpdate.
                MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[43], Vector2.zero, null, null, "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
                MainMenuScript.MenuUINumUpdate = true;
            }
            else
            {
                MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[42], Vector2.zero, null, null, "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
                MainMenuScript.MenuUINumUpdate = true;
            }

            // スタミナ通知停止
            if (MenuCommon.Option.PushNotification)
            {
                // The scheduled stamina notification is cancelled only when the push option is on.
                Notification.CancelScheduleNotification(UserData.Option.NotificationType.Stamina);
            }
            MainMenuScript.closeMenuInputMask();
            cleanup();
        }
    }

    /// <summary>
    /// The object is not destroyed here, so the dialog's retry target stays alive.
    /// </summary>
    private void setFailure(Dictionary<string, object> ret_data)
    {
        // リトライ
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			MenuCommon.WindowTextDataDict[67],
			Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
    }

    private void cleanup()
    {
        Destroy(gameObject);
    }

    private void retry()
    {
        Utility.HideUtilityWindow();
        startSet(isSpecial, groupID, questLv);
    }

    private void gotoShop()
    {
        MainMenuScript.closeMenuWindow();
        // The menu window is closed first, then the body switches to the shop screen, and only
        // then is this object destroyed.
        MainMenuScript.changeBodyMenu("Menu_Shop", Shop_Main.GobjMyself, "ShopTopActive", null, true, true, false, false);
        cleanup();
    }

    private void closeWindow()
    {
        // Plays se1001 before closing the window and destroying this object.
        SoundDrv.PlaySe("se1001");
        MainMenuScript.closeMenuWindow();
        cleanup();
    }
}
