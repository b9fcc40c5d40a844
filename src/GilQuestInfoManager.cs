/*
 * Shows a set of quest detail panels side by side and pages between them. Initialize removes the
 * old panels and clones the GilQuestInfo template once per quest, 1000 units apart along x. Paging
 * moves infoRoot so the chosen panel sits at the origin. selectL and selectR tween a temporary
 * object, Update copies its position into infoRoot, and finishMoveAnim removes the object when the
 * tween ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class GilQuestInfoManager : MonoBehaviour
{
	public GilQuestInfo infoTemplate;
	public UILabel		questTitle;
	public Transform	infoRoot;
	public GameObject	cursor_L;
	public GameObject	cursor_R;

	/// <summary>
	/// Panel i sits at x = 1000 * i and is centred when infoRoot is at x = -1000 * i.
	/// </summary>
	public static readonly float infoItemInterval = 1000;

	int			windowNum;
	int			dispWindowIndex;
	/// <summary>
	/// Non-null only while a page move is animating; it also blocks a second move from starting.
	/// </summary>
	GameObject	moveAnimObject;

	void Start()
	{
		infoTemplate.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
	}

	void Update()
	{
		if(moveAnimObject != null)
		{
			infoRoot.localPosition = moveAnimObject.transform.localPosition;
		}
	}

	/**
	 *	画面初期化
	 */
	public void Initialize(int gid, List<Menu_QuestScript.QuestInfomaton> info, List<List<Menu_QuestScript.QuestClearBonus>> clear_bonus)
	{
        // When no quest matches, nothing is rebuilt or shown and windowNum stays 0.
        m_quest gilQuestMas = m_quest.findQuest(gid, 1);
		windowNum = 0;

		if(gilQuestMas != null)
		{
			this.gameObject.transform.localPosition = Vector3.zero;
			this.gameObject.SetActive(true);

			infoRoot.localPosition	= Vector3.zero;
			dispWindowIndex			= 0;
			moveAnimObject			= null;

			int childCnt = infoRoot.transform.childCount;
			for (int i = childCnt - 1; i >= 0; i--)
			{
				Destroy(infoRoot.transform.GetChild(i).gameObject);
			}
			
			questTitle.text = gilQuestMas.GTitle;

			windowNum = info.Count;
			for (int i = 0; i < windowNum; i++)
			{
				GameObject newInfo = Instantiate(infoTemplate.gameObject) as GameObject;
				newInfo.SetActive(true);
				// clear_bonus is indexed alongside info, so it needs at least as many lists as
				// info has entries.
				newInfo.transform.GetComponent<GilQuestInfo>().Initialize(info[i], clear_bonus[i]);
				newInfo.transform.parent = infoRoot;
				newInfo.transform.localPosition = new Vector3(GilQuestInfoManager.infoItemInterval * i, 0.0f, -100.0f);
				newInfo.transform.localScale = Vector3.one;
			}
			
			updateCursor();
		}
	}

	void updateCursor()
	{
		if(dispWindowIndex == 0)
		{
			cursor_L.SetActive(false);
		}
		else
		{
			cursor_L.SetActive(true);
		}
		if(dispWindowIndex == (windowNum-1))
		{
			cursor_R.SetActive(false);
		}
		else
		{
			cursor_R.SetActive(true);
		}
	}

	void selectL()
	{
		if(moveAnimObject == null)
		{
			SoundDrv.PlaySe("se1001");
			moveAnimObject = new GameObject("anim");
			// The index is not range-checked here; updateCursor hides the arrow at each end. From
			// index 1, selectR tweens from x -1000 to -2000 over 0.2 seconds.
			moveAnimObject.transform.localPosition = new Vector3(-(dispWindowIndex*GilQuestInfoManager.infoItemInterval), 0.0f,0.0f);
			dispWindowIndex--;
			TweenPosition tp = TweenPosition.Begin(moveAnimObject,0.2f, new Vector3(-(dispWindowIndex*GilQuestInfoManager.infoItemInterval), 0.0f,0.0f));
			tp.eventReceiver = this.gameObject;
			tp.callWhenFinished = "finishMoveAnim";
			updateCursor();
		}
	}

	void selectR()
	{
		if(moveAnimObject == null)
		{
			SoundDrv.PlaySe("se1001");
			moveAnimObject = new GameObject("anim");
			moveAnimObject.transform.localPosition = new Vector3(-(dispWindowIndex*GilQuestInfoManager.infoItemInterval), 0.0f,0.0f);
			dispWindowIndex++;
			TweenPosition tp = TweenPosition.Begin(moveAnimObject,0.2f, new Vector3(-(dispWindowIndex*GilQuestInfoManager.infoItemInterval), 0.0f,0.0f));
			tp.eventReceiver = this.gameObject;
			tp.callWhenFinished = "finishMoveAnim";
			updateCursor();
		}
	}

	void finishMoveAnim()
	{
		if(moveAnimObject != null)
		{
			Destroy(moveAnimObject);
			moveAnimObject = null;
			// Snaps to the exact target, since Update may last have copied an in-between tween
			// position.
			infoRoot.localPosition = new Vector3(-(dispWindowIndex*GilQuestInfoManager.infoItemInterval), 0.0f,0.0f);
		}
	}

	public void closeInfo()
	{
		SoundDrv.PlaySe("se1001");
		this.gameObject.SetActive(false);
		MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().GilQuestBuyWindow.reopen();
	}
}
