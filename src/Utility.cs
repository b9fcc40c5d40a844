using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers: logging, the generic utility dialog, the busy indicator, the input mask, touch
/// reading, label fitting and item name/atlas/grade lookups.
///
/// The dialog is one GameObject "UtilityWindow" made in code and kept across scenes. Children:
/// "TextFont" (message label), "Button1" and "Button2" (each a UIButtonMessage with a
/// "ButtonText" label) and "CheckBox" ("check" sprite, "text" label). A button press sends its
/// method name to its target with SendMessage; a button given no target or method closes the
/// dialog. Callers close it themselves with HideUtilityWindow.
/// </summary>
public class Utility : MonoBehaviour
{
	/// <summary>
	/// Touch phase read by getTouchInfo (mouse button 0 stands for the finger).
	/// </summary>
	public enum TouchInfo
	{
		None = -1,
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	const string WindowName = "UtilityWindow";
	const string IndicatorName = "UtilityIndicator";
	const string InvalidName = "UtilityInvalid";
	const string DefaultCloseMethod = "pushDefaultClose";
	const string CheckBoxMethod = "pushCheckBox";

	static GameObject mUtilWindow;
	static GameObject mIndicator;
	static GameObject mInvalid;
	static int mIndicatorCount;

	// Key table of getByte. Entry 1 is the key shared with the game server for the AES-encrypted
	// battle log and tag master; the local server stand-in uses the same text.
	static readonly string[] mByteTable = { string.Empty, "LocalServerSharedKey" };

	// State of the shown dialog, on its Utility component.
	bool mIsTriggerWatcher;
	bool mCheckEnable;
	bool mCheckState;
	MenuCommon.WindowType mType;

	/// <summary>
	/// The utility dialog object once it has been shown; null before.
	/// </summary>
	public static GameObject UtilWindow
	{
		get { return mUtilWindow; }
	}

	#region Log
	public static void Log(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		UnityEngine.Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		UnityEngine.Debug.LogError(message);
	}
	#endregion

	#region Utility window
	/// <summary>
	/// Shows the generic dialog and returns it. OK shows Button1 only; YES_NO shows Button1 (yes)
	/// and Button2 (no). check_enable (YES_NO only) adds a check box with check_message that must
	/// be ticked before Button1 works. isTriggerWatcher makes the Escape key press the last button
	/// (Button2 for YES_NO, Button1 for OK) while the dialog is shown. offset moves the dialog from
	/// the screen centre. A second call while shown replaces the content.
	/// </summary>
	public static GameObject dispUtilityWindow(MenuCommon.WindowType type,
	                                           string message,
	                                           Vector2 offset,
	                                           GameObject event_receiver1 = null,
	                                           string event_method1 = null,
	                                           string button_label1 = "はい",
	                                           GameObject event_receiver2 = null,
	                                           string event_method2 = null,
	                                           string button_label2 = "いいえ",
	                                           bool check_enable = false,
	                                           string check_message = "",
	                                           bool isTriggerWatcher = false)
	{
		GameObject win = GetWindow();
		Utility util = win.GetComponent<Utility>();

		if (type != MenuCommon.WindowType.YES_NO)
		{
			check_enable = false;
		}
		util.mType = type;
		util.mIsTriggerWatcher = isTriggerWatcher;
		util.mCheckEnable = check_enable;
		util.mCheckState = false;

		win.transform.localPosition = new Vector3(offset.x, offset.y, -200.0f);
		win.transform.Find("TextFont").GetComponent<UILabel>().text = message ?? string.Empty;

		GameObject button1 = win.transform.Find("Button1").gameObject;
		GameObject button2 = win.transform.Find("Button2").gameObject;
		SetButton(win, button1, event_receiver1, event_method1, button_label1);
		SetButton(win, button2, event_receiver2, event_method2, button_label2);

		if (type == MenuCommon.WindowType.YES_NO)
		{
			button1.transform.localPosition = new Vector3(-120.0f, -80.0f, 0.0f);
			button2.transform.localPosition = new Vector3(120.0f, -80.0f, 0.0f);
			button2.SetActive(true);
		}
		else
		{
			button1.transform.localPosition = new Vector3(0.0f, -80.0f, 0.0f);
			button2.SetActive(false);
		}
		button1.SetActive(true);

		GameObject checkBox = win.transform.Find("CheckBox").gameObject;
		if (check_enable)
		{
			checkBox.transform.Find("text").GetComponent<UILabel>().text = check_message ?? string.Empty;
			checkBox.transform.Find("check").GetComponent<UISprite>().spriteName = "Menu_CheckBox_3";
			checkBox.SetActive(true);
		}
		else
		{
			checkBox.SetActive(false);
		}
		// With the check box shown, the first button stays off until the box is ticked.
		button1.GetComponent<UIButtonMessage>().enabled = !check_enable;

		win.SetActive(true);
		Log("UtilityWindow " + type + ": " + message);
		return win;
	}

	/// <summary>
	/// Hides the utility dialog if it exists.
	/// </summary>
	public static void HideUtilityWindow()
	{
		if (mUtilWindow != null)
		{
			mUtilWindow.SetActive(false);
		}
	}

	/// <summary>
	/// True while the utility dialog is on screen.
	/// </summary>
	public static bool isDispErrorDialog()
	{
		return mUtilWindow != null && mUtilWindow.activeSelf;
	}

	static void SetButton(GameObject win, GameObject button, GameObject receiver, string method, string label)
	{
		UIButtonMessage msg = button.GetComponent<UIButtonMessage>();
		if (receiver == null || string.IsNullOrEmpty(method))
		{
			msg.target = win;
			msg.functionName = DefaultCloseMethod;
		}
		else
		{
			msg.target = receiver;
			msg.functionName = method;
		}
		button.transform.Find("ButtonText").GetComponent<UILabel>().text = label ?? string.Empty;
	}

	static GameObject GetWindow()
	{
		if (mUtilWindow != null)
		{
			return mUtilWindow;
		}
		GameObject win = new GameObject(WindowName);
		DontDestroyOnLoad(win);
		win.AddComponent<Utility>();

		MakeChild(win, "TextFont").AddComponent<UILabel>();
		MakeButton(win, "Button1");
		MakeButton(win, "Button2");

		GameObject checkBox = MakeChild(win, "CheckBox");
		MakeChild(checkBox, "check").AddComponent<UISprite>();
		MakeChild(checkBox, "text").AddComponent<UILabel>();
		checkBox.AddComponent<BoxCollider>();
		UIButtonMessage checkMsg = checkBox.AddComponent<UIButtonMessage>();
		checkMsg.target = win;
		checkMsg.functionName = CheckBoxMethod;
		checkBox.SetActive(false);

		win.SetActive(false);
		mUtilWindow = win;
		return win;
	}

	static GameObject MakeChild(GameObject parent, string name)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.layer = parent.layer;
		return obj;
	}

	static GameObject MakeButton(GameObject win, string name)
	{
		GameObject button = MakeChild(win, name);
		button.AddComponent<BoxCollider>();
		button.AddComponent<UISprite>();
		button.AddComponent<UIButtonMessage>();
		MakeChild(button, "ButtonText").AddComponent<UILabel>();
		return button;
	}

	/// <summary>
	/// Target of a button shown without its own receiver: closes the dialog.
	/// </summary>
	void pushDefaultClose()
	{
		HideUtilityWindow();
	}

	/// <summary>
	/// Check box press: toggles the mark and lets the first button work only while ticked.
	/// </summary>
	void pushCheckBox()
	{
		if (!mCheckEnable)
		{
			return;
		}
		mCheckState = !mCheckState;
		Transform checkBox = transform.Find("CheckBox");
		checkBox.Find("check").GetComponent<UISprite>().spriteName = mCheckState ? "Menu_CheckBox_2" : "Menu_CheckBox_3";
		transform.Find("Button1").GetComponent<UIButtonMessage>().enabled = mCheckState;
	}

	void Update()
	{
		if (gameObject != mUtilWindow)
		{
			return;
		}
		if (mIsTriggerWatcher && Input.GetKeyDown(KeyCode.Escape))
		{
			string name = (mType == MenuCommon.WindowType.YES_NO) ? "Button2" : "Button1";
			UIButtonMessage msg = transform.Find(name).GetComponent<UIButtonMessage>();
			if (msg.enabled && msg.target != null)
			{
				msg.target.SendMessage(msg.functionName, msg.gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	#endregion

	#region Indicator / input mask
	/// <summary>
	/// Shows the busy indicator. Calls nest: it stays until as many endIndicator calls.
	/// </summary>
	public static void startIndicator()
	{
		if (mIndicator == null)
		{
			mIndicator = new GameObject(IndicatorName);
			DontDestroyOnLoad(mIndicator);
			mIndicator.AddComponent<UILabel>().text = "Now Loading...";
			mIndicatorCount = 0;
		}
		mIndicatorCount++;
		mIndicator.SetActive(true);
	}

	/// <summary>
	/// Ends one startIndicator; the indicator hides at the last one.
	/// </summary>
	public static void endIndicator()
	{
		if (mIndicatorCount > 0)
		{
			mIndicatorCount--;
		}
		if (mIndicator != null && mIndicatorCount == 0)
		{
			mIndicator.SetActive(false);
		}
	}

	/// <summary>
	/// Puts a full-screen collider in front of the UI so taps reach nothing.
	/// </summary>
	public static void dispInvalid()
	{
		if (mInvalid == null)
		{
			mInvalid = new GameObject(InvalidName);
			DontDestroyOnLoad(mInvalid);
			mInvalid.transform.localPosition = new Vector3(0.0f, 0.0f, -500.0f);
			mInvalid.transform.localScale = new Vector3(10000.0f, 10000.0f, 1.0f);
			mInvalid.AddComponent<BoxCollider>();
		}
		mInvalid.SetActive(true);
	}

	/// <summary>
	/// Removes the mask of dispInvalid.
	/// </summary>
	public static void hideInvalid()
	{
		if (mInvalid != null)
		{
			mInvalid.SetActive(false);
		}
	}
	#endregion

	#region Touch
	/// <summary>
	/// Screen position of the touch (the mouse pointer).
	/// </summary>
	public static Vector3 getTouchPosition()
	{
		return Input.mousePosition;
	}

	/// <summary>
	/// Phase of the touch this frame, from mouse button 0.
	/// </summary>
	public static TouchInfo getTouchInfo()
	{
		TouchInfo info = TouchInfo.None;
		if (Input.GetMouseButtonDown(0))
		{
			info = TouchInfo.Began;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			info = TouchInfo.Ended;
		}
		else if (Input.GetMouseButton(0))
		{
			info = (Input.mousePosition != mLastTouchPosition) ? TouchInfo.Moved : TouchInfo.Stationary;
		}
		mLastTouchPosition = Input.mousePosition;
		return info;
	}
	static Vector3 mLastTouchPosition;
	#endregion

	#region Text
	/// <summary>
	/// Sets text on the label of obj and narrows the label (x scale only) so its printed width is
	/// at most maxWidth; a text that fits keeps the normal scale (x = y).
	/// </summary>
	public static void LabelSetWidthScaleFormat(GameObject obj, string text, float maxWidth)
	{
		UILabel label = obj.GetComponent<UILabel>();
		label.text = text;
		Vector3 scale = obj.transform.localScale;
		float width = label.relativeSize.x * scale.y;
		float x = scale.y;
		if (width > maxWidth && width > 0.0f)
		{
			x = scale.y * maxWidth / width;
		}
		obj.transform.localScale = new Vector3(x, scale.y, scale.z);
	}

	/// <summary>
	/// True when value has a fractional part.
	/// </summary>
	public static bool isDecimal(float value)
	{
		return value != (float)Math.Floor(value);
	}

	/// <summary>
	/// True when text holds a surrogate pair (emoji etc.) or a combining mark.
	/// </summary>
	public static bool CheckSurrogateOrCombiningCharacter(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		foreach (char c in text)
		{
			if (char.IsSurrogate(c))
			{
				return true;
			}
			UnicodeCategory cat = char.GetUnicodeCategory(c);
			if (cat == UnicodeCategory.NonSpacingMark || cat == UnicodeCategory.SpacingCombiningMark || cat == UnicodeCategory.EnclosingMark)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when every character of the input can be drawn: no control, format, private-use or
	/// unassigned characters.
	/// </summary>
	public static bool isIncludeFont(UIInput input)
	{
		string text = input.text;
		if (string.IsNullOrEmpty(text))
		{
			return true;
		}
		foreach (char c in text)
		{
			UnicodeCategory cat = char.GetUnicodeCategory(c);
			if (cat == UnicodeCategory.Control || cat == UnicodeCategory.Format || cat == UnicodeCategory.PrivateUse ||
			    cat == UnicodeCategory.OtherNotAssigned || cat == UnicodeCategory.Surrogate)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Key bytes by number (see mByteTable); an unknown number gives an empty array.
	/// </summary>
	public static byte[] getByte(int no)
	{
		if (no < 0 || no >= mByteTable.Length)
		{
			return new byte[0];
		}
		return Encoding.UTF8.GetBytes(mByteTable[no]);
	}
	#endregion

	#region Master lookups
	/// <summary>
	/// Quest master row of map (group) id and quest level, searched in the normal then the
	/// special quest table; null when none.
	/// </summary>
	public static m_quest getQuestStageData(int mapId, int questId)
	{
		m_quest data = FindQuest(MasterData.QuestRData, mapId, questId);
		if (data == null)
		{
			data = FindQuest(MasterData.QuestSData, mapId, questId);
		}
		return data;
	}

	static m_quest FindQuest(System.Collections.Generic.Dictionary<int, m_quest> table, int mapId, int questId)
	{
		if (table == null)
		{
			return null;
		}
		foreach (m_quest q in table.Values)
		{
			if (q.Gid == mapId && q.Lv == questId)
			{
				return q;
			}
		}
		return null;
	}

	/// <summary>
	/// Atlas of an item icon: memoria (plate) icons are in the character atlas, all else in the
	/// item atlas.
	/// </summary>
	public static UIAtlas GetItemAtlas(int itemType)
	{
		if ((Define.eItemType)itemType == Define.eItemType.plate)
		{
			return AssetLoader.GetCharaAtlas();
		}
		return AssetLoader.GetItemAtlas();
	}

	/// <summary>
	/// Item name with the count, e.g. "Potion x3"; a count of 1 or less gives the name alone.
	/// </summary>
	public static string GetItemNameTypeA(int itemType, int itemId, int quantity)
	{
		string name = MenuCommon.GetItemName(itemType, itemId);
		if (quantity > 1)
		{
			name += "x" + quantity.ToString();
		}
		return name;
	}

	/// <summary>
	/// Like GetItemNameTypeA, but memoria, weapons, abilities, materials and stocks are named from
	/// master data, so items the user does not own yet are named too.
	/// </summary>
	public static string GetItemNameTypeC(int itemType, int itemId, int quantity)
	{
		string name = null;
		switch ((Define.eItemType)itemType)
		{
		case Define.eItemType.plate:
			if (MasterData.UnitCharacterData != null && MasterData.UnitCharacterData.ContainsKey(itemId))
			{
				name = MasterData.UnitCharacterData[itemId].Name;
			}
			break;
		case Define.eItemType.weapon:
			if (MasterData.UnitWeaponData != null && MasterData.UnitWeaponData.ContainsKey(itemId))
			{
				name = MasterData.UnitWeaponData[itemId].Name;
			}
			break;
		case Define.eItemType.ability:
			if (MasterData.UnitAbilityData != null && MasterData.UnitAbilityData.ContainsKey(itemId))
			{
				name = MasterData.UnitAbilityData[itemId].Name;
			}
			break;
		case Define.eItemType.material:
			if (MasterData.UnitMaterialData != null && MasterData.UnitMaterialData.ContainsKey(itemId))
			{
				name = MasterData.UnitMaterialData[itemId].Name;
			}
			break;
		case Define.eItemType.stock:
			if (MasterData.UnitStockData != null && MasterData.UnitStockData.ContainsKey(itemId))
			{
				name = MasterData.UnitStockData[itemId].Name;
			}
			break;
		}
		if (name == null)
		{
			name = MenuCommon.GetItemName(itemType, itemId);
		}
		if (quantity > 1)
		{
			name += "x" + quantity.ToString();
		}
		return name;
	}

	/// <summary>
	/// Grade icon sprite of a memoria (plate) item; other items have none (empty string).
	/// </summary>
	public static string GetGradeIconName(int itemType, int itemId)
	{
		if ((Define.eItemType)itemType != Define.eItemType.plate)
		{
			return string.Empty;
		}
		if (MasterData.UnitCharacterData == null || !MasterData.UnitCharacterData.ContainsKey(itemId))
		{
			return string.Empty;
		}
		return MenuCommon.getGradeIconName(MasterData.UnitCharacterData[itemId]);
	}
	#endregion
}
