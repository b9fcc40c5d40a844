/*
 * Drives the daily quest menu, showing the quest texts, its rewards and one action button whose
 * role depends on State. Each request (check, accept, reward) adds an API component to a new
 * GameObject and hands it this menu. The public methods finishCheck, noneQuest, finishAccept,
 * finishGetReward and dailyTimeUp are the entry points for replies. The static State and reward
 * properties are shared across the class, and updateDailyQuestWindow reads them, so they must
 * describe the current quest before any window update.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_DailyQuest : BodyMenuBase {
	public enum DailyQuestState {
		None,
		Issue,
		Accept,
		Clear,
	};

	/// <summary>
	/// Set in Awake to this menu's own GameObject so other scripts can reach the instance through
	/// the static property.
	/// </summary>
	private static GameObject menuDailyQuestScriptObject;
	public static GameObject MenuDailyQuestScriptObject { get { return menuDailyQuestScriptObject; } }
    /// <summary>
    /// State and the reward values are static, so they outlive this object and are read by
    /// updateDailyQuestWindow instead of being passed to it.
    /// </summary>
    public static DailyQuestState State { get; set; }
    public static int Option0 { get; set; }
    public static int Option1 { get; set; }
    public static int Option2 { get; set; }
    public static int RewardGil { get; set; }
    public static int RewardEp { get; set; }
    public static List<int> RewardElement { get; set; }
    public static List<int> RewardMaterial { get; set; }
    public static int RewardGem { get; set; }

    public GameObject dailyQuestMainWindow;
    public UILabel upperLabelObject;
    public UILabel lowerLabelObject;
    public UIButtonMessage buttonMessageObject;
    public UILabel buttonLabelObject;
    public UISprite buttonSpriteObject;
    public GameObject jumpButton;
    public GameObject clearMark;
    public GameObject rewardGilObject;
    public GameObject rewardEpObject;
    public List<GameObject> rewardElementObject;
    public List<GameObject> rewardMaterialObject;

    /// <summary>
    /// Set by dailyTimeUp so that the next finishCheck skips its own notice, because the time-up
    /// window already showed the same text (index 68); finishCheck clears it again.
    /// </summary>
    private bool checkExceptSkip = false;

    /// <summary>
    /// Registers this instance and hides the main window, which only finishCheck shows again.
    /// </summary>
    void Awake()
    {
        menuDailyQuestScriptObject = this.gameObject;
        dailyQuestMainWindow.SetActive(false);
        // The reward slots of the scene: one per element, one per material of the reply (three) and
        // one for the gem.
        if (rewardElementObject == null) rewardElementObject = sceneSlots(dailyQuestMainWindow, "RewardElement", 6);
        if (rewardMaterialObject == null) rewardMaterialObject = sceneSlots(dailyQuestMainWindow, "RewardMaterial", 4);
    }

	/// <summary>
	/// Returns this menu's own GameObject; no other setup is done here.
	/// </summary>
	public override GameObject Initialize()
	{
		return this.gameObject;
	}

    // 実際の処理
    private void startCheck()
    {
        // Hides the window while the check runs and sets the quest category header before creating
        // the API object.
        dailyQuestMainWindow.SetActive(false);
        MainMenuScript.changeCategory(MenuCommon.MenuType.Quest);
        MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity);
        MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[40]);
        MainMenuScript.setSubCategoryName("デイリークエスト");

        // The API component lives on a fresh GameObject and is handed this menu so it can report
        // back through the public methods below.
        GameObject apiObj = new GameObject("dailyquest_check_apiobj");
        DailyQuest_check dailyquest_check = apiObj.AddComponent<DailyQuest_check>();
        dailyquest_check.startCheck(this);
    }
    // 終了
    public void finishCheck(bool issue, string text, string text2, bool jump)
    {
        // With issue true and the flag clear, notice 68 is shown over the window; after a time-up
        // the flag suppresses that notice only once.
        if (!checkExceptSkip && issue)
        {
            MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[68], Vector2.zero);
        }
        checkExceptSkip = false;

        dailyQuestMainWindow.SetActive(true);
        MainMenuScript.hideQuestBG();
        updateDailyQuestWindow(text, text2, jump);
    }

    /// <summary>
    /// Called by name from the action button in the Issue state, so renaming it breaks the string
    /// in updateDailyQuestWindow.
    /// </summary>
    private void pushQuestAccept()
    {
        SoundDrv.PlaySe("se1001");

        GameObject apiObj = new GameObject("dailyquest_accept_apiobj");
        DailyQuest_accept dailyquest_accept = apiObj.AddComponent<DailyQuest_accept>();
        dailyquest_accept.startAccept(this);
    }

    /// <summary>
    /// Handles a reply with no quest: State None hides the action button and shows the clear mark,
    /// and OK on the notice leaves through pushRewardOK.
    /// </summary>
    public void noneQuest()
    {
        MainMenuScript.hideQuestBG();
        State = Menu_DailyQuest.DailyQuestState.None;
        // A blank reply carries no reward, so none is shown.
        RewardGil = RewardEp = RewardGem = 0;
        // RewardElement holds one count per element index, so six zeros keep that shape while
        // activating no element slot.
        RewardElement = new List<int>(new int[6]);
        RewardMaterial = new List<int>();
        // Fills the window before the notice appears; the main window itself is not activated
        // here.
        updateDailyQuestWindow(string.Empty, string.Empty, false);
        MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, "受諾可能なクエストが在りませんでした。", Vector2.zero, this.gameObject, "pushRewardOK");
    }

    public void finishAccept(string text, string text2, bool jump)
    {
        updateDailyQuestWindow(text, text2, jump);
    }
    
    /// <summary>
    /// Option0 becomes the michi flag (0 gives false, any other value true), and Option1 and
    /// Option2 become the selected map and quest ids before Quest_getinfomation starts on the quest
    /// menu's script.
    /// </summary>
    private void pushJumpQuest()
    {
        SoundDrv.PlaySe("se1001");
        bool michi;
        if (Menu_DailyQuest.Option0 == 0)
        {
            michi = false;
        }
        else
        {
            michi = true;
        }
        Menu_QuestScript.SelectMapID = Option1;
        Menu_QuestScript.SelectQuestID = Option2;
        GameObject apiObj = new GameObject();
        Quest_getinfomation quest_getinfomation = apiObj.AddComponent<Quest_getinfomation>();
        quest_getinfomation.startGet(Menu_QuestScript.MenuQuestScriptObject.GetComponent<Menu_QuestScript>(), michi, Menu_QuestScript.SelectMapID, Menu_QuestScript.SelectQuestID, true);
    }

    /// <summary>
    /// Called by name from the action button in the Clear state.
    /// </summary>
    private void pushGetReward()
    {
        GameObject apiObj = new GameObject("dailyquest_reward_apiobj");
        DailyQuest_reward dailyquest_reward = apiObj.AddComponent<DailyQuest_reward>();
        dailyquest_reward.startGet(this);
    }

    /// <summary>
    /// Shows notice 69, whose OK also routes to pushRewardOK.
    /// </summary>
    public void finishGetReward()
    {
        MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[69], Vector2.zero, this.gameObject, "pushRewardOK");
    }

    /// <summary>
    /// OK handler shared by the no-quest and reward notices: closes the window and returns the
    /// footer to the quest menu.
    /// </summary>
    private void pushRewardOK()
    {
        SoundDrv.PlaySe("se1001");
        MainMenuScript.closeMenuWindow();
        FooterMenuScript.footerFunc(MenuCommon.MenuType.Quest);
    }

    /// <summary>
    /// Shows notice 68 with checkAgain as its OK handler, so the quest state is fetched again.
    /// </summary>
    public void dailyTimeUp()
    {
        checkExceptSkip = true;
        MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[68], Vector2.zero, this.gameObject, "checkAgain");
    }
    /// <summary>
    /// Closes the time-up notice before startCheck hides the window and starts a new check.
    /// </summary>
    private void checkAgain()
    {
        SoundDrv.PlaySe("se1001");
        MainMenuScript.closeMenuWindow();

        startCheck();
    }

    /// <summary>
    /// Fills the window from the text arguments and the static reward values; each reward group
    /// hides its slots and fills them from slot 0 up, so shown rewards stay packed at the front.
    /// </summary>
    private void updateDailyQuestWindow(string text, string text2, bool jump = false)
    {
        upperLabelObject.text = text;
        lowerLabelObject.text = text2;

        jumpButton.SetActive(jump);

        // Gil and EP each have one fixed slot, shown only for a positive amount.
        if (RewardGil > 0)
        {
            rewardGilObject.SetActive(true);
            rewardGilObject.transform.Find("Num").GetComponent<UILabel>().text = RewardGil.ToString();
        }
        else
        {
            rewardGilObject.SetActive(false);

        }

        if (RewardEp > 0)
        {
            rewardEpObject.SetActive(true);
            rewardEpObject.transform.Find("Num").GetComponent<UILabel>().text = RewardEp.ToString();
        }
        else
        {
            rewardEpObject.SetActive(false);

        }

        int cnt = 0;

        // Slot i is hidden before use and cnt is at most i, so a slot filled earlier in this loop
        // is never hidden later. For example, counts [0,3,0,2,0,0] fill slot 0 with Element_1
        // showing 3 and slot 1 with Element_3 showing 2, since the sprite uses the element index,
        // not the slot.
        for (int i = 0; i < rewardElementObject.Count; i++)
        {
            rewardElementObject[i].SetActive(false);
            if (RewardElement[i] > 0)
            {
                GameObject obj = rewardElementObject[cnt];
                obj.SetActive(true);
                obj.transform.Find("ElementIcon").GetComponent<UISprite>().spriteName = string.Format("Element_{0}", i);
                obj.transform.Find("Num").GetComponent<UILabel>().text = RewardElement[i].ToString();
                cnt++;
            }
        }

        cnt = 0;
        // Only ids present in the master data count; others leave no gap. Slots past the reply's
        // materials are only hidden.
        for (int i = 0; i < rewardMaterialObject.Count; i++)
        {
            rewardMaterialObject[i].SetActive(false);
            if (i < RewardMaterial.Count && MasterData.UnitMaterialData.ContainsKey(RewardMaterial[i]))
            {
                // Icon, rarity frame and name all come from the master data entry, with the icon
                // drawn from the item atlas.
                m_unit_material material = MasterData.UnitMaterialData[RewardMaterial[i]];
                GameObject obj = rewardMaterialObject[cnt];
                obj.SetActive(true);
                obj.transform.Find("Item").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
                obj.transform.Find("Item").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName(CommonItemType.ITEM, material.Id);
                obj.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName(material.Rare);
                obj.transform.Find("Name").GetComponent<AutoScaleLabel>().setString(material.Name);
                cnt++;
            }
        }

        // The gem takes the next free material slot after the materials, so with two materials
        // shown it lands in slot 2, labelled with its amount and a fixed suffix.
        if (RewardGem > 0)
        {
            GameObject obj = rewardMaterialObject[cnt];
            obj.SetActive(true);
            obj.transform.Find("Item").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
            obj.transform.Find("Item").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName(CommonItemType.GEM, 0);
            obj.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName(0);
            obj.transform.Find("Name").GetComponent<AutoScaleLabel>().setString(RewardGem + "ジェム");
            cnt++;
        }

        // The action button follows State: Issue routes to pushQuestAccept, Accept greys it and
        // clears its target and function name, Clear routes to pushGetReward, and None hides it
        // and shows the clear mark.
        switch (State)
        {
            case Menu_DailyQuest.DailyQuestState.None:
                buttonMessageObject.gameObject.SetActive(false);
                clearMark.SetActive(true);
                break;
            case Menu_DailyQuest.DailyQuestState.Issue:
                clearMark.SetActive(false);
                buttonMessageObject.gameObject.SetActive(true);
                buttonMessageObject.target = this.gameObject;
                buttonMessageObject.functionName = "pushQuestAccept";
                buttonLabelObject.text = "受注";
                buttonSpriteObject.color = Color.white;
                break;
            case Menu_DailyQuest.DailyQuestState.Accept:
                clearMark.SetActive(false);
                buttonMessageObject.gameObject.SetActive(true);
                buttonMessageObject.target = null;
                buttonMessageObject.functionName = string.Empty;
                buttonLabelObject.text = "進行中";
                buttonSpriteObject.color = Color.gray;
                break;
            case Menu_DailyQuest.DailyQuestState.Clear:
                clearMark.SetActive(true);
                buttonMessageObject.gameObject.SetActive(true);
                buttonMessageObject.target = this.gameObject;
                buttonMessageObject.functionName = "pushGetReward";
                buttonLabelObject.text = "完了";
                buttonSpriteObject.color = Color.white;
                break;
        }

    }
}
