using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial guide of the menus: a message window stepped by taps and a pointing cursor, both on
/// one object "TutorialCommon" made in code and kept across scenes. SetStart(id) shows the
/// messages of tutorial step id, SetContinue(block) a further block of the same step. Messages
/// come from the text resource "Text/TutorialText", one a line as "id_block&lt;TAB&gt;text"
/// (e.g. "10_00"), lines of one key shown in order. A tap on "TutorialCommon/Next" shows the next
/// message; after the last one the window closes (IsMsgEnd true, IsActive false).
/// TryCreate makes the quest-scene tutorial controller.
/// </summary>
public class TutorialCommon : MonoBehaviour
{
	/// <summary>
	/// Menus that show their first-visit guide once (index into MenuCommon.Tutorial.MenuList).
	/// </summary>
	public enum eMenuTuto
	{
		plate,
		quest,
		party,
		characterList,
		itemList,
		fusion,
		skillFusion,
		alchemy,
		shop,
		friend,
		pictologica,
		other,
		max,
	}

	/// <summary>
	/// Scenes with a tutorial controller.
	/// </summary>
	public enum eTutoType
	{
		quest,
	}

	/// <summary>
	/// Checkpoints of MenuCommon.Tutorial2.Progress that the start of a tutorial quest (map 701)
	/// moves to: quest 1 is chosen at 4 or below (party, no guest), quests 2 and 3 at 6 and 7
	/// (the guest choice), and the plate step is 9. The end of each tutorial quest's result moves
	/// one past the checkpoint (QuestClearMain): 5 → 6, 6 → 7, 8 → 9.
	/// </summary>
	public enum TutoralProgressType
	{
		START = 0,
		QUEST_SELECT_END = 5,
		QUEST_BATTLE_END = 6,
		QUEST_BATTLE_RESULT_END = 8,
	}

	const string TextPath = "Text/TutorialText";

	static TutorialCommon mInstance;
	static Dictionary<string, List<string>> mTexts;

	static int mTutoId = -1;
	static bool mIsActive = false;
	static bool mIsMsgEnd = true;

	readonly List<string> mMessages = new List<string>();
	int mMsgIndex;
	UILabel mLabel;
	GameObject mCursor;

	static TutorialCommon Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject obj = new GameObject("TutorialCommon");
				DontDestroyOnLoad(obj);
				mInstance = obj.AddComponent<TutorialCommon>();

				GameObject msg = new GameObject("Message");
				msg.transform.parent = obj.transform;
				mInstance.mLabel = msg.AddComponent<UILabel>();

				GameObject next = new GameObject("Next");
				next.transform.parent = obj.transform;
				next.AddComponent<BoxCollider>();
				UIButtonMessage button = next.AddComponent<UIButtonMessage>();
				button.target = obj;
				button.functionName = "pushNext";

				mInstance.mCursor = new GameObject("TutorialCursor");
				mInstance.mCursor.transform.parent = obj.transform;
				mInstance.mCursor.AddComponent<UISprite>();
				mInstance.mCursor.SetActive(false);

				obj.SetActive(false);
			}
			return mInstance;
		}
	}

	static List<string> GetTexts(int id, int block)
	{
		if (mTexts == null)
		{
			mTexts = new Dictionary<string, List<string>>();
			TextAsset asset = Resources.Load(TextPath) as TextAsset;
			if (asset != null)
			{
				foreach (string raw in asset.text.Split('\n'))
				{
					string line = raw.TrimEnd('\r');
					int tab = line.IndexOf('\t');
					if (tab <= 0)
					{
						continue;
					}
					string key = line.Substring(0, tab);
					List<string> list;
					if (!mTexts.TryGetValue(key, out list))
					{
						list = new List<string>();
						mTexts[key] = list;
					}
					list.Add(line.Substring(tab + 1).Replace("\\n", "\n"));
				}
			}
		}
		List<string> texts;
		mTexts.TryGetValue(id.ToString("00") + "_" + block.ToString("00"), out texts);
		return texts ?? new List<string>();
	}

	/// <summary>
	/// Starts tutorial step tutoId with its first message block.
	/// </summary>
	public static void SetStart(int tutoId)
	{
		mTutoId = tutoId;
		Instance.ShowBlock(0);
	}

	/// <summary>
	/// Shows message block block of the current step (after the menus did what it asked).
	/// </summary>
	public static void SetContinue(int block)
	{
		Instance.ShowBlock(block);
	}

	void ShowBlock(int block)
	{
		mMessages.Clear();
		mMessages.AddRange(GetTexts(mTutoId, block));
		mMsgIndex = 0;
		Utility.Log("TutorialCommon: step " + mTutoId + " block " + block + " (" + mMessages.Count + " messages)");
		if (mMessages.Count == 0)
		{
			EndMessages();
			return;
		}
		mIsActive = true;
		mIsMsgEnd = false;
		gameObject.SetActive(true);
		mLabel.text = mMessages[0];
	}

	/// <summary>
	/// Tap on the window: next message, or close after the last.
	/// </summary>
	void pushNext()
	{
		if (!mIsActive)
		{
			return;
		}
		mMsgIndex++;
		if (mMsgIndex < mMessages.Count)
		{
			mLabel.text = mMessages[mMsgIndex];
			return;
		}
		SoundDrv.PlaySe("se1001");
		EndMessages();
	}

	void EndMessages()
	{
		mIsActive = false;
		mIsMsgEnd = true;
		mLabel.text = string.Empty;
		// The cursor may stay to point at the next button after the window closes.
		gameObject.SetActive(mCursor.activeSelf);
	}

	/// <summary>
	/// Step id given to the last SetStart; -1 before any.
	/// </summary>
	public static int GetTutoId()
	{
		return mTutoId;
	}

	/// <summary>
	/// True while the message window is open.
	/// </summary>
	public static bool IsActive()
	{
		return mIsActive;
	}

	/// <summary>
	/// True when every message of the current block has been read.
	/// </summary>
	public static bool IsMsgEnd()
	{
		return mIsMsgEnd;
	}

	public static void SetCursorActive(bool active)
	{
		TutorialCommon tc = Instance;
		tc.mCursor.SetActive(active);
		if (active)
		{
			tc.gameObject.SetActive(true);
		}
		else if (!mIsActive)
		{
			tc.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Puts the cursor at pos (local position in the UI).
	/// </summary>
	public static void SetCursorPos(Vector3 pos)
	{
		Instance.mCursor.transform.localPosition = pos;
	}

	/// <summary>
	/// Makes the tutorial controller of a scene when its data asks for one: for quests, only a
	/// tutorial quest gets it. skip (debug) turns the tutorial off in questData instead. The
	/// controller is the "Prefab/Tutorial/TutorialQuest" prefab when Resources has it, else an
	/// object with a TutorialController. Returns null when none is made.
	/// </summary>
	public static GameObject TryCreate(eTutoType type, bool skip, ref GameResData.QuestData questData)
	{
		if (questData == null)
		{
			return null;
		}
		if (skip)
		{
			questData.isTutorialQuest = false;
			return null;
		}
		if (!questData.isTutorialQuest)
		{
			return null;
		}
		GameObject obj = null;
		GameObject prefab = Resources.Load("Prefab/Tutorial/TutorialQuest") as GameObject;
		if (prefab != null)
		{
			obj = Instantiate(prefab);
		}
		if (obj == null)
		{
			obj = new GameObject("TutorialQuest");
			obj.AddComponent(typeof(TutorialController));
		}
		Utility.Log("TutorialCommon.TryCreate " + type);
		return obj;
	}
}
