/*
 * Three single-use network actions drive the daily quest screens: accepting a quest, checking its
 * status and collecting its reward. Each start method shows the indicator and input mask, stores
 * its caller, adds an API_Access component and posts to its endpoint with a success and a failure
 * callback. On success the response dictionary is copied into static fields of Menu_DailyQuest or
 * MenuCommon before the caller is notified, so the caller reads fresh values. cleanup then
 * destroys the object. On failure the object stays alive and a dialog offers a retry, which
 * repeats the start call with the stored caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyQuest_accept : API_ActionBase {
	private API_Access apiAccessor;							// APIアクセサ
	/// <summary>
	/// Kept so that both the success callback and retry can reach the menu that started the
	/// request.
	/// </summary>
	private Menu_DailyQuest dailyQuest;						// 呼び出し元

	/// <summary>
	/// デイリークエスト受注開始
	/// </summary>
	public void startAccept(Menu_DailyQuest daily_quest) {
		startIndicator();
		MainMenuScript.dispMenuInputMask();

		// Stored before the request begins, because acceptSccess and retry both depend on it.
		dailyQuest = daily_quest;

		// A new API_Access component is added on every start, including every retry.
		apiAccessor = gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(DefineURL.DAILYQUEST_ACCEPT, null, new DelegateSuccess(acceptSccess), new DelegateFailure(acceptFailure), false, false);
	}

	/// <summary>
	/// 成功
	/// </summary>
	private void acceptSccess(Dictionary<string, object> ret_data) {
		// An "update" key sends the caller to dailyTimeUp instead of finishAccept, and none of the
		// shared quest fields are written.
		if(ret_data.ContainsKey("update")) {
			dailyQuest.dailyTimeUp();
		}
		else {
			string text = string.Empty;
			string text2 = string.Empty;
			bool isOption = false;
			// State becomes Accept before any parsing, so it holds even when the response carries
			// no text, options or reward.
			Menu_DailyQuest.State = Menu_DailyQuest.DailyQuestState.Accept;
			if(ret_data.ContainsKey("text")) {
				text = System.Convert.ToString(ret_data["text"]);
			}
			if(ret_data.ContainsKey("text2")) {
				text2 = System.Convert.ToString(ret_data["text2"]);
			}
			if(ret_data.ContainsKey("set_jump")) {
				// Only a set_jump value of exactly 1 turns the option on. opt0, opt1 and opt2 are
				// read whenever set_jump is present, whatever its value, so they must come with
				// it.
				isOption = System.Convert.ToInt32(ret_data["set_jump"]) == 1 ? true : false;

				Menu_DailyQuest.Option0 = System.Convert.ToInt32(ret_data["opt0"]);
				Menu_DailyQuest.Option1 = System.Convert.ToInt32(ret_data["opt1"]);
				Menu_DailyQuest.Option2 = System.Convert.ToInt32(ret_data["opt2"]);
			}
			if(ret_data.ContainsKey("reward")) {
				Dictionary<string,object> reward = (Dictionary<string,object>)ret_data["reward"];

				Menu_DailyQuest.RewardGil = System.Convert.ToInt32(reward["add_gil"]);
				Menu_DailyQuest.RewardEp = System.Convert.ToInt32(reward["add_ep"]);
				// add_ele must hold at least six values, and only the first six are copied.
				// add_mat is copied whole, so an empty add_mat gives an empty RewardMaterial list.
				int[] add_ele = (int[])reward["add_ele"];
				Menu_DailyQuest.RewardElement = new List<int>();
				for(int i=0; i<6; i++) {
					Menu_DailyQuest.RewardElement.Add(add_ele[i]);
				}
				int[] add_mat = (int[])reward["add_mat"];
				Menu_DailyQuest.RewardMaterial = new List<int>();
				for(int i=0; i<add_mat.Length; i++) {
					Menu_DailyQuest.RewardMaterial.Add(add_mat[i]);
				}
				Menu_DailyQuest.RewardGem = System.Convert.ToInt32(reward["add_gem"]);
			}
			// Called only after all option and reward fields are written, so finishAccept sees the
			// values from this response.
			dailyQuest.finishAccept(text, text2, isOption);
		}

		// Runs after both the update branch and the normal branch, so either outcome ends this
		// action.
		cleanup();
	}

	/// <summary>
	/// 失敗
	/// </summary>
	private void acceptFailure(Dictionary<string, object> ret_data) {
		// The dialog receives this object and "retry", which is the name of the retry method
		// below. cleanup is not called here, so the object survives for a retry, and only the mask
		// and indicator are released.
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[48], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ");
		MainMenuScript.closeMenuInputMask();
		endIndicator();
	}

	/// <summary>
	/// 通信リトライ
	/// </summary>
	private void retry() {
		SoundDrv.PlaySe("se1001");

		Utility.HideUtilityWindow();
		// Reuses the caller saved by the first attempt.
		startAccept(dailyQuest);
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	private void cleanup() {
		endIndicator();
		Utility.HideUtilityWindow();
		MainMenuScript.closeMenuInputMask();
		// Destroying the game object ends this action, so each request needs a new one.
		GameObject.Destroy(gameObject);
	}
}
public class DailyQuest_check : API_ActionBase {
	private API_Access apiAccessor;							// APIアクセサ
	private Menu_DailyQuest dailyQuest;						// 呼び出し元(デイリークエストメニュー)
	private Menu_QuestScript menuQuest;						// 呼び出し元(クエストメニュー)

	/// <summary>
	/// Set by each startCheck overload before its request. It selects which caller checkSccess
	/// notifies and which overload retry calls.
	/// </summary>
	private bool isDailyQuestCall;							// 呼び出し元がデイリークエストメニューか?

	/// <summary>
	/// デイリークエストチェック開始(デイリークエスト用)
	/// </summary>
	public void startCheck(Menu_DailyQuest daily_quest) {
		startIndicator();
		MainMenuScript.dispMenuInputMask();

		isDailyQuestCall = true;
		dailyQuest = daily_quest;

		apiAccessor = gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(DefineURL.DAILYQUEST_CHECK, null, new DelegateSuccess(checkSccess), new DelegateFailure(checkFailure), false, false);
	}

	/// <summary>
	/// デイリークエストチェック開始(クエストメニュー用)
	/// </summary>
	public void startCheck(Menu_QuestScript quest) {
		startIndicator();
		MainMenuScript.dispMenuInputMask();

		isDailyQuestCall = false;
		menuQuest = quest;

		apiAccessor = gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(DefineURL.DAILYQUEST_CHECK, null, new DelegateSuccess(checkSccess), new DelegateFailure(checkFailure), false, false);
	}

	/// <summary>
	/// 成功
	/// </summary>
	private void checkSccess(Dictionary<string, object> ret_data) {
		if(isDailyQuestCall) {
			// デイリークエストステータス更新
			if(ret_data.ContainsKey("blank")) {
				// For the daily-quest menu, a "blank" response only calls noneQuest and leaves
				// State and the reward fields untouched.
				dailyQuest.noneQuest();
			}
			else {
				// When "blank" is absent, "state" is required, and its integer is cast directly to
				// DailyQuestState.
				Menu_DailyQuest.State = (Menu_DailyQuest.DailyQuestState)System.Convert.ToInt32(ret_data["state"]);
				bool isNewIssue = false;
				// new_issue is a presence flag; its value is never read.
				if(ret_data.ContainsKey("new_issue")) {
					isNewIssue = true;
				}
				string text = string.Empty;
				if(ret_data.ContainsKey("text")) {
					text = System.Convert.ToString(ret_data["text"]);
				}
				string text2 = string.Empty;
				if(ret_data.ContainsKey("text2")) {
					text2 = System.Convert.ToString(ret_data["text2"]);
				}
				bool isOption = false;
				if(ret_data.ContainsKey("set_jump")) {
					isOption = System.Convert.ToInt32(ret_data["set_jump"]) == 1 ? true : false;

					Menu_DailyQuest.Option0 = System.Convert.ToInt32(ret_data["opt0"]);
					Menu_DailyQuest.Option1 = System.Convert.ToInt32(ret_data["opt1"]);
					Menu_DailyQuest.Option2 = System.Convert.ToInt32(ret_data["opt2"]);
				}
				if(ret_data.ContainsKey("reward")) {
					Dictionary<string,object> reward = (Dictionary<string,object>)ret_data["reward"];

					Menu_DailyQuest.RewardGil = System.Convert.ToInt32(reward["add_gil"]);
					Menu_DailyQuest.RewardEp = System.Convert.ToInt32(reward["add_ep"]);
					int[] add_ele = (int[])reward["add_ele"];
					Menu_DailyQuest.RewardElement = new List<int>();
					for(int i=0; i<6; i++) {
						Menu_DailyQuest.RewardElement.Add(add_ele[i]);
					}
					int[] add_mat = (int[])reward["add_mat"];
					Menu_DailyQuest.RewardMaterial = new List<int>();
					for(int i=0; i<add_mat.Length; i++) {
						Menu_DailyQuest.RewardMaterial.Add(add_mat[i]);
					}
					Menu_DailyQuest.RewardGem = System.Convert.ToInt32(reward["add_gem"]);
				}

				// Runs after State, options and rewards are stored.
				dailyQuest.finishCheck(isNewIssue, text, text2, isOption);
			}
		}
		else {
			// ステータスが生成されたタイミングで報酬を受け取っていない場合、問答無用で生成し直し
			bool isNoCleared = false;
			// For the quest menu, a blank response forces State to None. noclear is checked only
			// inside this branch.
			if(ret_data.ContainsKey("blank")) {
				Menu_DailyQuest.State = Menu_DailyQuest.DailyQuestState.None;
				if(ret_data.ContainsKey("noclear")) {
					isNoCleared = true;
				}
			}
			else {
				Menu_DailyQuest.State = (Menu_DailyQuest.DailyQuestState)System.Convert.ToInt32(ret_data["state"]);
			}
			bool isNewIssue = false;
			if(ret_data.ContainsKey("new_issue")) {
				isNewIssue = true;
			}
			bool isFirst = false;
			// first_play is a presence flag like new_issue.
			if(ret_data.ContainsKey("first_play")) {
				isFirst = true;
			}
			// Unlike the daily-quest branch, the options here depend on opt0 rather than set_jump,
			// and no jump flag is passed on.
			if(ret_data.ContainsKey("opt0")) {
				Menu_DailyQuest.Option0 = System.Convert.ToInt32(ret_data["opt0"]);
				Menu_DailyQuest.Option1 = System.Convert.ToInt32(ret_data["opt1"]);
				Menu_DailyQuest.Option2 = System.Convert.ToInt32(ret_data["opt2"]);
			}

			if(ret_data.ContainsKey("reward")) {
				Dictionary<string,object> reward = (Dictionary<string,object>)ret_data["reward"];
				
				Menu_DailyQuest.RewardGil = System.Convert.ToInt32(reward["add_gil"]);
				Menu_DailyQuest.RewardEp = System.Convert.ToInt32(reward["add_ep"]);
				int[] add_ele = (int[])reward["add_ele"];
				Menu_DailyQuest.RewardElement = new List<int>();
				for(int i=0; i<6; i++) {
					Menu_DailyQuest.RewardElement.Add(add_ele[i]);
				}
				int[] add_mat = (int[])reward["add_mat"];
				Menu_DailyQuest.RewardMaterial = new List<int>();
				for(int i=0; i<add_mat.Length; i++) {
					Menu_DailyQuest.RewardMaterial.Add(add_mat[i]);
				}
				Menu_DailyQuest.RewardGem = System.Convert.ToInt32(reward["add_gem"]);
			}

			// The quest menu receives three flags and reads the rest from the static fields set
			// above.
			menuQuest.setQuestMap(isNewIssue, isNoCleared, isFirst);
		}

		cleanup();
	}

	/// <summary>
	/// 失敗
	/// </summary>
	private void checkFailure(Dictionary<string, object> ret_data) {
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[48], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ");
		MainMenuScript.closeMenuInputMask();
		endIndicator();
	}

	/// <summary>
	/// 通信リトライ
	/// </summary>
	private void retry() {
		SoundDrv.PlaySe("se1001");

		Utility.HideUtilityWindow();
		// The flag makes retry call the same overload, with the same caller, as the first attempt.
		if(isDailyQuestCall) {
			startCheck(dailyQuest);
		}
		else {
			startCheck(menuQuest);
		}
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	private void cleanup() {
		endIndicator();
		Utility.HideUtilityWindow();
		MainMenuScript.closeMenuInputMask();
		GameObject.Destroy(gameObject);
	}
}
public class DailyQuest_reward : API_ActionBase {
	private API_Access apiAccessor;							// APIアクセサ
	private Menu_DailyQuest dailyQuest;						// 呼び出し元

	/// <summary>
	/// デイリークエスト報酬受け取り開始
	/// </summary>
	public void startGet(Menu_DailyQuest daily_quest) {
		startIndicator();
		MainMenuScript.dispMenuInputMask();

		dailyQuest = daily_quest;

		apiAccessor = gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(DefineURL.DAILYQUEST_REWARD, null, new DelegateSuccess(getSccess), new DelegateFailure(getFailure), false, false);
	}

	/// <summary>
	/// 成功
	/// </summary>
	private void getSccess(Dictionary<string, object> ret_data) {
		// An "update" key again sends the caller to dailyTimeUp, and no points or items change.
		if(ret_data.ContainsKey("update")) {
			dailyQuest.dailyTimeUp();
		}
		else {
			// の所持数増減
			MenuCommon.UserPoint.Gil = System.Convert.ToInt32(ret_data["upd_gil"]);
			// 仲間ポイントの所持数増減
			MenuCommon.UserPoint.FriendPoint = System.Convert.ToInt32(ret_data["upd_ep"]);
			// 属性石の所持数増減
			int[] upd_ele = (int[])ret_data["upd_ele"];
			// The upd_ values are assigned as new totals, not added to the current ones. upd_ele
			// must hold at least six entries, one for each of the six element slots.
			for(int i=0; i<6; i++) {
				MenuCommon.UserPoint.Element[i] = upd_ele[i];
			}
			// 宝石の所持数増減
			MenuCommon.UserPoint.Gem = System.Convert.ToInt32(ret_data["upd_gem"]);
			
			// Raised after all point totals are stored, so the menu can refresh its numbers.
			MainMenuScript.MenuUINumUpdate = true;
			
			// アイテム所持数増減
			List<string> rewardMaterial = new List<string>();
			if(ret_data.ContainsKey("add_mat")) {
				// add_mat is optional. Each entry becomes a u_item with an empty OwnerId.
				Dictionary<string, object>[] mat = (Dictionary<string, object>[])ret_data["add_mat"];
				foreach(Dictionary<string, object> data in mat) {
					u_item addMat = new u_item();
					addMat.Id          = System.Convert.ToString(data["id"]);
					addMat.Uid         = System.Convert.ToUInt32(data["uid"]);
					addMat.Iid         = System.Convert.ToInt32(data["iid"]);
					addMat.Kind        = System.Convert.ToInt32(data["kind"]);
					addMat.Exp         = System.Convert.ToInt32(data["exp"]);
					addMat.Lv          = System.Convert.ToInt32(data["lv"]);
					addMat.OwnerId     = string.Empty;
					addMat.EquipSlot   = System.Convert.ToInt32(data["equip_slot"]);
					addMat.Hp          = System.Convert.ToInt32(data["hp"]);
					addMat.Str         = System.Convert.ToInt32(data["str"]);
					addMat.Agi         = System.Convert.ToInt32(data["agi"]);
					addMat.Int         = System.Convert.ToInt32(data["inte"]);
					addMat.Luk         = System.Convert.ToInt32(data["luk"]);
					addMat.Def         = System.Convert.ToInt32(data["def"]);
					// The registration date is the device's local time when the response arrives,
					// not a value from the server.
					addMat.RegDate     = System.DateTime.Now;
					
					// New items are keyed by their id string in PossData.
					MenuCommon.UserItem.PossData.Add(addMat.Id, addMat);
					rewardMaterial.Add(addMat.getItemName());
				}
			}

			// The sound plays only after a reward is stored, never on the update branch.
			SoundDrv.PlaySe("se1033");

			// Called after all points and items are stored.
			dailyQuest.finishGetReward();
		}

		cleanup();
	}

	/// <summary>
	/// 失敗
	/// </summary>
	private void getFailure(Dictionary<string, object> ret_data) {
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[48], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ");
		MainMenuScript.closeMenuInputMask();
		endIndicator();
	}

	/// <summary>
	/// 通信リトライ
	/// </summary>
	private void retry() {
		SoundDrv.PlaySe("se1001");

		Utility.HideUtilityWindow();
		startGet(dailyQuest);
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	private void cleanup() {
		endIndicator();
		Utility.HideUtilityWindow();
		MainMenuScript.closeMenuInputMask();
		GameObject.Destroy(gameObject);
	}
}
