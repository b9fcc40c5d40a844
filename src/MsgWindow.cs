/*
 * Runs one battle message popup reached by static helpers through s_window, which Initialize sets.
 * Each message carries a priority: a new one is dropped while a higher-priority message is
 * current, and EndMessageSub resets the priority to none. Update counts two timers in 60 Hz
 * frames: mSetCnt delays showing the window, and only after it reaches zero does mDispCnt count
 * down to end the message. SetIcon places gil, item, memoria or element icons beside the text by
 * measuring its printed width with the label font.
 */
using UnityEngine;

public class MsgWindow : MonoBehaviour
{
    public enum eIconType
    {
        gil,    // ギル
        element,    // 属性
        item,     // アイテム名
        memoria, //メモリア
        max
    }

    public enum ePriority
    {
        none,
        /// <summary>
        /// Equal values share a level, so result and monsterName replace each other, as do jobSkill
        /// and ability.
        /// </summary>
        result = 5,
        monsterName = 5,
        premium = 10,	// プレミアムの表示よりアビリティが優先
        jobSkill = 15,
        ability = 15
    }

    /// <summary>
    /// Set by Initialize; every static method goes through it, and the null-checked ones return
    /// without effect until Initialize has run.
    /// </summary>
    public static GameObject s_window;

    public GameObject gobjMsgWindow;
    public GameObject gobjMessage;
    public GameObject[] gobjIcon;

    /// <summary>
    /// Both counters are in frames at 60 per second: mSetCnt is the delay before showing and
    /// mDispCnt the remaining display time.
    /// </summary>
    private float mDispCnt;
    private float mSetCnt;
    bool mChildActive;
    ePriority mMsgPriority;

    public void Initialize()
    {
        s_window = gameObject;

        mDispCnt = 0;

        SetChildActive(false);
    }

    private void Update()
    {
        if (mSetCnt > 0)
        {
            // Scaling deltaTime by 60 makes one count equal one frame at 60 fps whatever the real
            // frame rate; because of the else, display time only starts counting after the delay
            // ends.
            mSetCnt -= Time.deltaTime * 60.0f;
            if (mSetCnt <= 0)
            {
                mSetCnt = 0;
                SetChildActive(true);
            }
        }
        else if (mDispCnt > 0)
        {
            mDispCnt -= Time.deltaTime * 60.0f;
            if (mDispCnt <= 0)
            {
                mDispCnt = 0;
                EndMessage();
            }
        }
    }

    public void SetMessageSub( string msg, MsgWindow.ePriority priority, bool autoEnd, int setLate, int endCnt = 60)
    {
		// A message of lower priority than the current one is ignored; equal or higher replaces
		// it.
		if (mMsgPriority > priority)
        {
            return;
        }
        mMsgPriority = priority;
        mSetCnt = setLate;
        // Activated first so GetComponentInChildren, which skips inactive objects by default, can
        // find the label; hidden again below when a delay is set, and Update shows it when the
        // delay runs out.
        SetChildActive(true);

        UILabel text = gameObject.GetComponentInChildren<UILabel>();
        text.text = msg;

        mDispCnt = 0;
        if (autoEnd)
        {
            mDispCnt = endCnt;
        }
        if (mSetCnt != 0)
        {
            SetChildActive(false);
        }
    }

    /// <summary>
    /// Reads text from GameResData.questMsg and prefixes message 1 with the dropped gil amount; in
    /// this overload endCnt comes before setLate.
    /// </summary>
    public void SetMessageSub(int msgId, MsgWindow.ePriority priority, bool autoEnd, int endCnt, int setLate)
    {
		if (mMsgPriority > priority)
        {
            return;
        }
        mMsgPriority = priority;
        mSetCnt = setLate;
        SetChildActive(true);

        UILabel text = gameObject.GetComponentInChildren<UILabel>();
		if (msgId == 1) {
			text.text = QuestResData.battleDropTmp.gil + GameResData.questMsg [msgId];
		}else 
		{
			text.text = GameResData.questMsg [msgId];
		}

		if (mSetCnt != 0)
        {
            SetChildActive(false);
        }

        if (autoEnd)
        {
            mDispCnt = endCnt;
        }
        else
        {
            mDispCnt = 0;
        }
    }

    public void SetScale(int scale = 0)
    {
        // Temporarily activates the children to reach the label and restores the previous
        // visibility afterwards.
        bool tmp = mChildActive;
        SetChildActive(true);
        UILabel msg = gameObject.GetComponentInChildren<UILabel>();

        // Scale 0 means fit: the width scale 28 shrinks by one per character beyond 16, so 20
        // characters give 24; the height stays 28.
        if (scale == 0)
        {
            scale = 28;
            if (msg.text.Length > 16)
            {
                scale -= (msg.text.Length - 16);
            }
        }

        msg.gameObject.transform.localScale = new Vector3(scale, 28, 1);

        SetChildActive(tmp);
    }

    public void SetIcon( string msg, eIconType iconType )
    {

        gobjIcon[0].SetActive(true);

        string spriteName = string.Empty;

        float offx = 0.0f;

        switch (iconType)
        {
            case eIconType.memoria:
                spriteName = "Slot_DropMemoria_0";
                offx = -2.0f;
                break;
            case eIconType.gil:
                spriteName = "Slot_Gil";
                break;
            case eIconType.item:
                spriteName = "Slot_DropItem_0";
                offx = -2.0f;
                break;
            case eIconType.element:
                spriteName = "Slot_Element_";
                break;
        }

        // アイテムは属性の時に属性のアイコンSprite_Name
        // それ以外はそのままSprite_Name
        if (iconType == eIconType.gil || iconType == eIconType.item || iconType == eIconType.memoria)
        {

            gobjIcon[0].GetComponent<UISprite>().spriteName = spriteName;

            // Width scale 28 shrinks by one per character beyond 13 and snaps back to 28 at 10 or
            // below, so 20 characters give 21 but 31 give 28.
            float height = 28;
            // メッセージが１３文字を超えていたら文字数に比例して文字を小さくしていく
            if (msg.Length > 13)
            {
                height -= (msg.Length - 13);
            }

            if (height <= 10) { height = 28; }

            Vector3 vec = new Vector3(height, 28, 1);
            gobjMessage.transform.localScale = vec;

            UIFont font = gobjMessage.GetComponent<UILabel>().font;
            Vector2 size = font.CalculatePrintedSize(msg, false, UIFont.SymbolStyle.None);
            // Half the printed width, so the icon sits just left of the centred text, shifted by
            // offx.
            float width = (size.x / 2) * gobjMessage.transform.localScale.x;

            gobjIcon[0].transform.localPosition = new Vector3(-width + offx, 0, -15);

        }
        else // 属性
        {

            string tmpMsg = msg;

            float height = 28;
            Vector3 vec = new Vector3(height, 28, 1);
            gobjMessage.transform.localScale = vec;

            // Tags $0 to $5 mark element icons; each becomes a full-width space so the measured
            // and shown text keeps room for the icons.
            for (int i = 0; i < 6; i++)
            {

                string checkTag = "$" + i.ToString("0");
                msg = msg.Replace(checkTag, "　");
            }

            string nameTmp = msg;

            UIFont font = gobjMessage.GetComponent<UILabel>().font;
            Vector2 size = font.CalculatePrintedSize(msg, false, UIFont.SymbolStyle.None);
            float width = (size.x / 2) * gobjMessage.transform.localScale.x;

            int iconCnt = 0;
            // For each tag present, the next icon gets the sprite for element i and is placed at
            // the text's left edge plus the width already consumed, since tmpWidth measures what
            // remains of nameTmp and (width - tmpWidth) * 2 is the consumed width.
            for (int i = 0; i < 6; i++)
            {
                string checkTag = "$" + i.ToString("0").ToUpper();

                if (tmpMsg.Contains(checkTag))
                {
                    gobjIcon[iconCnt].SetActive(true);
                    gobjIcon[iconCnt].GetComponent<UISprite>().spriteName = spriteName + i.ToString("0");

                    string nameTmp2 = nameTmp.TrimStart('　');
                    if (nameTmp2.StartsWith(" "))
                    {
                        nameTmp2 = nameTmp2.TrimStart(' ');
                    }

                    size = font.CalculatePrintedSize(nameTmp2, false, UIFont.SymbolStyle.None);
                    float tmpWidth = (size.x / 2) * gobjMessage.transform.localScale.x;

                    // After an icon is placed, nameTmp drops useLen characters, 4 or 5 when the
                    // element value is 100 or more, so the next measurement starts after this
                    // element's part of the text.
                    int useLen = 4;

                    // 属性値が３桁以上なら文字数を増
                    int tmpScale = (int)QuestResData.battleDropTmp.element[i];
                    if (tmpScale >= 100) { useLen = 5; }
                    float addX = (width - tmpWidth) * 2;

                    gobjIcon[iconCnt].transform.localPosition = new Vector3(-width + addX + 5, 0, -15);

                    iconCnt++;

                    nameTmp = nameTmp.Remove(0, useLen);
                }
            }

        }
        // Shown at once with setLate 0 and not auto-ended; with no delay SetChildActive(false) is
        // skipped, so the icons enabled above stay visible.
        SetMessageSub(msg, ePriority.result, false, 0, 10);

        BattleMsg.ResetFunc();
    }

    public void EndMessageSub()
    {
        // Hiding the children also hides every icon, and resetting the priority lets the next
        // message of any priority through.
        SetChildActive(false);
        mDispCnt = 0;
        mMsgPriority = ePriority.none;

		BattleMsg.SetLock(false);
    }

    private void SetChildActive(bool isActive)
    {
        mChildActive = isActive;
        gobjMsgWindow.SetActive( isActive );
		gobjMessage.SetActive( isActive );

        if (!isActive)
        {
            for (int i = 0; i < gobjIcon.Length; i++)
            {
                gobjIcon[i].SetActive(false);
            }
        }
    }

    public bool IsActiveSub()
    {
        return mChildActive;
    }

    /// <summary>
    /// 静的メソッド
    /// </summary>

    public static bool IsActive()
    {
        if (s_window == null)
        {
            return false;
        }
		return s_window.GetComponent<MsgWindow>().IsActiveSub();
    }

    public static void SetMessage(string msg, ePriority priority, bool autoEnd = true, int setLate = 0, int endCnt = 60)
    {
        if (s_window == null)
        {
            return;
        }
        // Empty strings are ignored, leaving the current message in place.
        if (msg == string.Empty)
        {
            return;
        }
        s_window.GetComponent<MsgWindow>().SetMessageSub(msg, priority, autoEnd, setLate, endCnt);
        // The fitted scale is recomputed after each text change.
        s_window.GetComponent<MsgWindow>().SetScale();
    }

    public static void SetMessage(string msg, MsgWindow.ePriority priority, int scale)
    {
        if (s_window == null)
        {
            return;
        }
        // Always auto-ends after 60 frames with no delay, using the given scale instead of
        // fitting.
        s_window.GetComponent<MsgWindow>().SetMessageSub(msg, priority, true, 0, 60);
        s_window.GetComponent<MsgWindow>().SetScale(scale);
    }

    public static void SetMessage(int msgId, MsgWindow.ePriority priority, bool autoEnd = true, int endCnt = 60, int setLate = 0)
    {
        s_window.GetComponent<MsgWindow>().SetMessageSub( msgId, priority, autoEnd, endCnt, setLate );
        s_window.GetComponent<MsgWindow>().SetScale();
    }

    public static void SetMessageIcon(string msg, eIconType iconType)
    {
        if (s_window == null)
        {
            return;
        }
        s_window.GetComponent<MsgWindow>().SetIcon(msg, iconType);
    }

    public static void EndMessage()
    {
        s_window.GetComponent<MsgWindow>().EndMessageSub();
    }

}
