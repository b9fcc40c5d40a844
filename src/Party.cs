/*
 * Sends party requests to the server: fetching and setting the leader with its five item slots,
 * placing a character in a party slot, changing the leader index, and setting a support character.
 * Each class posts through API_Access, holds the menu input mask and indicator while it waits, and
 * writes the reply into MenuCommon.UserUnit or UserItem. It then refreshes the main menu and
 * destroys its own GameObject. Party_setcharacter may first run a coroutine that waits on
 * CharacterLoader, so its closing steps happen either at once or when that coroutine ends.
 * Failures show a retry dialog or restart a loading sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Party_getleader : API_ActionBase
{
    private API_Access apiAccessor;

    public void startGet()
    {
        startIndicator();
        MainMenuScript.dispMenuInputMask();

        apiAccessor = gameObject.AddComponent<API_Access>();
        // The request is sent with a null body.
        apiAccessor.StartAccess(DefineURL.Party_getleader, null, new DelegateSuccess(getSccess), new DelegateFailure(getFailure), false, false);
    }

    /// <summary>
    /// The reply must hold "memoria" and all five keys "memoria_slot0" through "memoria_slot4", or
    /// the indexer throws. A null value marks an empty slot. items always gets five entries, so its
    /// index matches the slot number. LeaderItemID gets only the filled slots. For example, with
    /// slots 1 and 3 filled, items becomes [null, A, null, B, null] and LeaderItemID becomes [A,
    /// B].
    /// </summary>
    private void getSccess(Dictionary<string, object> ret_data)
    {
        u_character leader = new u_character((Dictionary<string, object>)ret_data["memoria"]);
        MenuCommon.UserUnit.LeaderID = leader.Id;

        List<u_item> items = new List<u_item>();
        MenuCommon.UserItem.LeaderItemID.Clear();
        for (int i = 0; i < 5; i++)
        {
            if (ret_data[string.Format("memoria_slot{0}", i)] != null)
            {
                u_item item = new u_item((Dictionary<string, object>)ret_data[string.Format("memoria_slot{0}", i)]);
                items.Add(item);
                MenuCommon.UserItem.LeaderItemID.Add(item.Id);
            }
            else
            {
                items.Add(null);
            }
        }

        MainMenuScript.dispLeaderSettingWindow(leader, items);
        cleanup();
    }

    /// <summary>
    /// The mask and indicator are released while the object stays alive for retry, and startGet
    /// turns both on again.
    /// </summary>
    private void getFailure(Dictionary<string, object> ret_data)
    {
        // リトライ
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			MenuCommon.WindowTextDataDict[67],
			Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
        MainMenuScript.closeMenuInputMask();
        endIndicator();
    }

    /// <summary>
    /// Plays se1001, hides the dialog and sends the same request again.
    /// </summary>
    private void retry()
    {
        SoundDrv.PlaySe("se1001");
        Utility.HideUtilityWindow();
        startGet();
    }

    private void cleanup()
    {
        endIndicator();
        Utility.HideUtilityWindow();
        MainMenuScript.closeMenuInputMask();
        Destroy(gameObject);
    }
}

/// <summary>
/// The before fields describe the state prior to applying the reply. beforeIndex and beforeId track
/// the character moved out by a swap, and beforePartyMemberData holds the four slot ids so
/// switchCharacterLoad can reload only the slots that changed.
/// </summary>
public class Party_setcharacter : API_ActionBase
{
    private API_Access apiAccessor;
    private Dictionary<string, object> postData;

    private u_character setCharData;
    private int setPartyNo;
    private int setIndex;

    private int beforeIndex;
    private string beforeId;
    private List<string> beforePartyMemberData = new List<string>();

    /// <summary>
    /// Sends the target party, the slot, the chosen id and the client's current four slot ids as
    /// party0 to party3. An empty string for chara_id removes the character from the slot. The
    /// arguments are stored for retry.
    /// </summary>
    public void startSet(u_character char_data, int party_no, int index)
    {
        setCharData = char_data;
        setPartyNo = party_no;
        setIndex = index;

        u_user_party pData = MenuCommon.UserUnit.getParty(setPartyNo);

        postData = new Dictionary<string, object>();
        postData.Add("pid", setPartyNo);
        postData.Add("index", setIndex);
        if (setCharData != null)
        {
            postData.Add("chara_id", setCharData.Id);
        }
        else
        {
            postData.Add("chara_id", string.Empty);
        }
        for (int i = 0; i < 4; ++i)
        {
            postData.Add("party"+i, pData.getPartySlotCharacterID(i));
        }
        apiAccessor = gameObject.AddComponent<API_Access>();
        apiAccessor.StartAccess(DefineURL.Party_setcharacter, postData, new DelegateSuccess(setSuccess), new DelegateFailure(setFailure), false, false);

        // The mask and indicator are turned on after StartAccess is called.
        MainMenuScript.dispMenuInputMask();
        startIndicator();
    }

    /// <summary>
    /// A reply with "errorCode" shows a message and ends without touching the party. Otherwise the
    /// four current ids are copied before any slot is edited, so the copy reflects the party as it
    /// was before this reply.
    /// </summary>
    private void setSuccess(Dictionary<string, object> ret_data)
    {
        bool is_changed = false;    // 入れ替え対象のキャラがいたかどうか
        if (ret_data.ContainsKey("errorCode"))
        {
            MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[66], Vector2.zero, null, null, "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
            MainMenuScript.closeMenuInputMask();
            cleanup();
        }
        else
        {
            u_user_party pData = MenuCommon.UserUnit.getParty(setPartyNo);
            beforePartyMemberData.Clear();
            for (int i = 0; i < 4; ++i)
            {
                beforePartyMemberData.Add(pData.getPartySlotCharacterID(i));
            }
            if (setCharData != null)
            {
                // 入れ替え
                if (ret_data.ContainsKey("swap"))
                {
                    is_changed = true;
                    beforeIndex = Convert.ToInt32(ret_data["swap"]);
                    beforeId = pData.chara[setIndex];

                    pData.chara[setIndex] = setCharData.Id;

                    string cID = MenuCommon.UserUnit.getCurrentParty().chara[setIndex];
                    u_character char_data = MenuCommon.UserUnit.PossData[cID];
                    MenuCommon.LoadCharacter(setIndex, char_data);

                    // If the target slot was empty, there is nothing to move back. The old slot is
                    // simply cleared, and is_changed is reset so the immediate finish below runs.
                    if (string.IsNullOrEmpty(beforeId))
                    {
                        is_changed = false;
                        MainMenuScript.updateCharacterStatus(beforeIndex, null);
                        pData.chara[beforeIndex] = string.Empty;
                    }
                    else
                    {
                        StartCoroutine("swapLoading");
                    }
                }
                else
                {
                    // 差し替え
                    pData.chara[setIndex] = setCharData.Id;

                    string cID = MenuCommon.UserUnit.getCurrentParty().chara[setIndex];
                    u_character char_data = MenuCommon.UserUnit.PossData[cID];
                    MenuCommon.LoadCharacter(setIndex, char_data);
                }
            }
            else
            {
                // 外す
                pData.chara[setIndex] = string.Empty;
            }

            // The server's full equipment data replaces all four character ids and every slot id.
            // pData.equip must already hold four lists, because each list is cleared rather than
            // created. switchCharacterLoad then finishes the change instead of the immediate path.
            if (ret_data.ContainsKey("equip_data"))
            {
                Dictionary<string, object> equip_data = (Dictionary<string, object>)ret_data["equip_data"];
                pData.chara.Clear();
                for (int i = 0; i < 4; ++i)
                {
                    // 記憶のキャラ
                    pData.chara.Add(Convert.ToString(equip_data[string.Format("memoria{0}", i)]));
                    pData.equip[i].Clear();
                    // 記憶のスロット
                    for (int j = 0; j < 5; ++j)
                    {
                        pData.equip[i].Add(Convert.ToString(equip_data[string.Format("memoria{0}_slot{1}", i, j)]));
                    }
                }

                StartCoroutine("switchCharacterLoad");
            }
            else if (!is_changed)
            {
                // No load is waited for here, so the change ends at once as swapLoading and switchCharacterLoad end it.
                MainMenuScript.updateCharacterStatus(setIndex, setCharData);
                MainMenuScript.closeMenuInputMask();
                endIndicator();
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
                cleanup();
            }
        }
    }

    /// <summary>
    /// yield return 0 resumes on the next frame. Waiting until CharacterLoader is idle lets the
    /// load started for setIndex finish before the displaced character is loaded into beforeIndex.
    /// </summary>
    private IEnumerator swapLoading()
    {
        while (CharacterLoader.IsLoading())
        {
            yield return 0;
        }
        u_user_party pData = MenuCommon.UserUnit.getParty(setPartyNo);
        pData.chara[beforeIndex] = beforeId;

        // beforeId must be a key of PossData, or this lookup throws.
        u_character char_data = MenuCommon.UserUnit.PossData[beforeId];
        MenuCommon.LoadCharacter(beforeIndex, char_data);
        MainMenuScript.updateCharacterStatus(setIndex, setCharData);
        MainMenuScript.updateCharacterStatus(beforeIndex, char_data);

        MainMenuScript.closeMenuInputMask();
        endIndicator();
        MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
        cleanup();
        yield break;
    }

    /// <summary>
    /// Slots whose id matches the copy taken before the reply are skipped. For each changed slot
    /// the coroutine waits for the loader, so loads run one at a time. An id not found in PossData,
    /// such as an empty one, gets a null status and no load. The final wait keeps the mask up until
    /// the last load has finished.
    /// </summary>
    private IEnumerator switchCharacterLoad()
    {
        u_user_party pData = MenuCommon.UserUnit.getCurrentParty();

        for (int i = 0; i < 4; ++i)
        {
            if (beforePartyMemberData[i] == pData.getPartySlotCharacterID(i))
            {
                continue;
            }

            while (CharacterLoader.IsLoading())
            {
                yield return 0;
            }

            u_character change_character = null;
            string c_id = pData.chara[i];
            if(MenuCommon.UserUnit.PossData.ContainsKey(c_id))
            {
                change_character = MenuCommon.UserUnit.PossData[c_id];
                MenuCommon.LoadCharacter(i, change_character);
            }
            MainMenuScript.updateCharacterStatus(i, change_character);
        }

        while (CharacterLoader.IsLoading())
        {
            yield return 0;
        }

        MainMenuScript.closeMenuInputMask();
        endIndicator();
        MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
        cleanup();
    }

    /// <summary>
    /// This handler reads "error", not "errorCode". The value -1 offers reload, while any other
    /// value or a missing key offers retry.
    /// </summary>
    private void setFailure(Dictionary<string, object> ret_data)
    {
        MainMenuScript.closeMenuInputMask();
        endIndicator();

        if (ret_data.ContainsKey("error"))
        {
            int error = Convert.ToInt32(ret_data["error"]);
            switch (error)
            {
                // 差し替え中のメモリアが存在しなくなっていたら
                case -1:
                    Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[81], Vector2.zero, gameObject, "reload", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
                    break;

                default:
                // リトライ
                    Utility.dispUtilityWindow(
                    	MenuCommon.WindowType.OK,
                    	MenuCommon.WindowTextDataDict[67],
                    	Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
                    break;
            }
        }
        else
        {
            // リトライ
			Utility.dispUtilityWindow(
				MenuCommon.WindowType.OK,
				MenuCommon.WindowTextDataDict[67],
				Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
        }
    }

    private void cleanup()
    {
        Utility.HideUtilityWindow();
        endIndicator();
        Destroy(gameObject);
    }

    private void retry()
    {
        Utility.HideUtilityWindow();
        startSet(setCharData, setPartyNo, setIndex);
    }

    /// <summary>
    /// Releases the indicator, dialog and mask, then enters the Title loading sequence. This object
    /// is not destroyed here.
    /// </summary>
    private void reload()
    {
        SoundDrv.PlaySe("se1001");
        endIndicator();
        Utility.HideUtilityWindow();
        MainMenuScript.closeMenuInputMask();
        SeqList.Title.EntryLoading();
    }
}

public class Party_setleader : API_ActionBase
{
    private API_Access apiAccessor;
    private Dictionary<string, object> postData;

    private string Leader;
    private string Slot0;
    private string Slot1;
    private string Slot2;
    private string Slot3;
    private string Slot4;

    /// <summary>
    /// All six ids are stored so retry can resend them, and they are posted under leader and slot0
    /// to slot4.
    /// </summary>
    public void startSet(string leader, string s0, string s1, string s2, string s3, string s4)
    {
        startIndicator();
        MainMenuScript.dispMenuInputMask();

        Leader = leader;
        Slot0 = s0;
        Slot1 = s1;
        Slot2 = s2;
        Slot3 = s3;
        Slot4 = s4;

        postData = new Dictionary<string, object>();
        postData.Add("leader", Leader);
        postData.Add("slot0", Slot0);
        postData.Add("slot1", Slot1);
        postData.Add("slot2", Slot2);
        postData.Add("slot3", Slot3);
        postData.Add("slot4", Slot4);

        apiAccessor = gameObject.AddComponent<API_Access>();
        apiAccessor.StartAccess(DefineURL.Party_setleader, postData, new DelegateSuccess(setSccess), new DelegateFailure(setFailure), false, false);
    }

    /// <summary>
    /// The reply is parsed the same way as in Party_getleader.getSccess, with the same five-entry
    /// items list and the same filtered LeaderItemID.
    /// </summary>
    private void setSccess(Dictionary<string, object> ret_data)
    {
        u_character leader = new u_character((Dictionary<string, object>)ret_data["memoria"]);
        MenuCommon.UserUnit.LeaderID = leader.Id;

        List<u_item> items = new List<u_item>();
        MenuCommon.UserItem.LeaderItemID.Clear();
        for (int i = 0; i < 5; i++)
        {
            if (ret_data[string.Format("memoria_slot{0}", i)] != null)
            {
                u_item item = new u_item((Dictionary<string, object>)ret_data[string.Format("memoria_slot{0}", i)]);
                items.Add(item);
                MenuCommon.UserItem.LeaderItemID.Add(item.Id);
            }
            else
            {
                items.Add(null);
            }
        }

        // ユーザーパーティの情報も仮に更新する
        if (MenuCommon.UserUnit.PartyData.ContainsKey(Define.LEADER_PID))
        {
            // The leader party is rewritten to four entries: the leader followed by three empty
            // strings.
            MenuCommon.UserUnit.PartyData[Define.LEADER_PID].chara.Clear();
            MenuCommon.UserUnit.PartyData[Define.LEADER_PID].chara.Add(leader.Id);
            for (int i = 1; i < 4; i++)
            {
                MenuCommon.UserUnit.PartyData[Define.LEADER_PID].chara.Add(string.Empty);
            }

            // This stores the LeaderItemID list itself, so a later Clear on LeaderItemID also
            // empties equip[0].
            MenuCommon.UserUnit.PartyData[Define.LEADER_PID].equip[0] = MenuCommon.UserItem.LeaderItemID;
        }

        MainMenuScript.dispLeaderSettingWindow(leader, items);
        // Goes back without the click sound used elsewhere, then releases the mask and destroys
        // this object.
        MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButtonNoSE();

        cleanup();
    }

    private void setFailure(Dictionary<string, object> ret_data)
    {
        // リトライ
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			MenuCommon.WindowTextDataDict[67],
			Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
        MainMenuScript.closeMenuInputMask();
        endIndicator();
    }

    private void retry()
    {
        SoundDrv.PlaySe("se1001");
        Utility.HideUtilityWindow();
        startSet(Leader, Slot0, Slot1, Slot2, Slot3, Slot4);
    }

    private void cleanup()
    {
        endIndicator();
        Utility.HideUtilityWindow();
        MainMenuScript.closeMenuInputMask();
        Destroy(gameObject);
    }
}

public class Party_setleaderindex : API_ActionBase
{
    private API_Access apiAccessor;
    private Dictionary<string, object> postData;

    /// <summary>
    /// The menu reference and IsEdit are kept so that success can call back the right finishing
    /// method on Menu_PartyScript.
    /// </summary>
    private int Index;
    private Menu_PartyScript partyMenuObject;
    private bool IsEdit;

    public void startSet(int index, Menu_PartyScript party_menu, bool is_edit)
    {
        startIndicator();
        MainMenuScript.dispMenuInputMask();

        Index = index;
        partyMenuObject = party_menu;
        IsEdit = is_edit;

        postData = new Dictionary<string, object>();
        postData.Add("index", Index);

        apiAccessor = gameObject.AddComponent<API_Access>();
        apiAccessor.StartAccess(DefineURL.Party_setleaderindex, postData, new DelegateSuccess(setSccess), new DelegateFailure(setFailure), false, false);
    }

    /// <summary>
    /// The new index is written to the current party before the menu is told that the change is
    /// done.
    /// </summary>
    private void setSccess(Dictionary<string, object> ret_data)
    {
        u_user_party pData = MenuCommon.UserUnit.getCurrentParty();
        pData.LeaderIndex = Index;

        if (IsEdit)
        {
            partyMenuObject.finishEditLeaderChange();
        }
        else
        {
            partyMenuObject.finishLeaderChange();
        }
        cleanup();
    }

    private void setFailure(Dictionary<string, object> ret_data)
    {
        MainMenuScript.closeMenuInputMask();
        endIndicator();

        // A reply with "errorCode" offers reload. Any other failure offers retry.
        if (ret_data.ContainsKey("errorCode"))
        {
            Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[81], Vector2.zero, gameObject, "reload", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
        }
        else
        {
            // リトライ
			Utility.dispUtilityWindow(
				MenuCommon.WindowType.OK,
				MenuCommon.WindowTextDataDict[67],
				Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
            MainMenuScript.closeMenuInputMask();
        }
    }

    private void retry()
    {
        SoundDrv.PlaySe("se1001");
        Utility.HideUtilityWindow();
        startSet(Index, partyMenuObject, IsEdit);
    }

    /// <summary>
    /// Unlike Party_setcharacter.reload, this shows the alpha input mask and enters the
    /// Menu_DownLoading sequence.
    /// </summary>
    private void reload()
    {
        SoundDrv.PlaySe("se1001");
        endIndicator();
        Utility.HideUtilityWindow();
        MainMenuScript.dispMenuInputMaskAlpha();
        SeqList.Menu_DownLoading.EntryLoading();
    }

    private void cleanup()
    {
        endIndicator();
        Utility.HideUtilityWindow();
        MainMenuScript.closeMenuInputMask();
        Destroy(gameObject);
    }
}

public class Party_setsupport : API_ActionBase
{
    private API_Access apiAccessor;
    private Dictionary<string, object> postData;

    private u_character setCharData;
    private int setPartyNo;
    private int setIndex;

    private int beforeIndex;
    private string beforeId;
    private List<string> beforePartyMemberData = new List<string>();

    /// <summary>
    /// Only the target party, slot and id are posted. No party snapshot is taken, because success
    /// only writes one support entry.
    /// </summary>
    public void startSet(u_character char_data, int party_no, int index)
    {
        setCharData = char_data;
        setPartyNo = party_no;
        setIndex = index;

        postData = new Dictionary<string, object>();
        postData.Add("pid", setPartyNo);
        postData.Add("index", setIndex);
        if (setCharData != null)
        {
            postData.Add("chara_id", setCharData.Id);
        }
        else
        {
            postData.Add("chara_id", string.Empty);
        }

        apiAccessor = gameObject.AddComponent<API_Access>();
        apiAccessor.StartAccess(DefineURL.Party_setsupport, postData, new DelegateSuccess(setSuccess), new DelegateFailure(setFailure), false, false);

        MainMenuScript.dispMenuInputMask();
        startIndicator();
    }

    /// <summary>
    /// On "errorCode" a message is shown and support is left unchanged. Both branches then release
    /// the mask and indicator and go back.
    /// </summary>
    private void setSuccess(Dictionary<string, object> ret_data)
    {
        if (ret_data.ContainsKey("errorCode"))
        {
            MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[66], Vector2.zero, null, null, "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
        }
        else
        {
            u_user_party pData = MenuCommon.UserUnit.getParty(setPartyNo);
            if (setCharData != null)
            {
                pData.support[setIndex] = setCharData.Id;
            }
            else
            {
                pData.support[setIndex] = string.Empty;
            }
        }

        MainMenuScript.closeMenuInputMask();
        endIndicator();
        MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
    }

    private void setFailure(Dictionary<string, object> ret_data)
    {
        MainMenuScript.closeMenuInputMask();
        endIndicator();

        // リトライ
        Utility.dispUtilityWindow(
        	MenuCommon.WindowType.OK,
        	MenuCommon.WindowTextDataDict[67],
        	Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
    }

    private void cleanup()
    {
        Utility.HideUtilityWindow();
        endIndicator();
        Destroy(gameObject);
    }

    /// <summary>
    /// Hides the dialog and resends with the stored character, party and slot.
    /// </summary>
    private void retry()
    {
        Utility.HideUtilityWindow();
        startSet(setCharData, setPartyNo, setIndex);
    }
}
