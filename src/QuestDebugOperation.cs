/*
 * Shows two debug logs of operations, an entry log and a run log kept in the shared FFPrsDebug
 * lists, plus per-slot operation counters. Start replaces both lists with empty ones and clones
 * each template 20 times into a column of hidden label rows. SetEntryList and SetRunList append
 * text and reveal rows up to the new count, refusing anything past 20 entries or before Start has
 * run. ResetOperationList empties both logs and can hide every row, and Update redraws the
 * counters from the resumed battle data each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestDebugOperation : MonoBehaviour
{
	public	GameObject	gobjEntryBase;
	public	GameObject	gobjRunBase;
	public	UILabel[]	txtWorkList;

	private	GameObject[]	gobjEntryList;
	private	GameObject[]	gobjRunList;


	private		const int c_ListMax	= 20;

	private	bool	isInitialize;

	void Start()
	{
		FFPrsDebug.operationEntryList		= new List<string>();
		FFPrsDebug.operationRunList			= new List<string>();

		gobjEntryList		= new GameObject[c_ListMax];
		gobjRunList			= new GameObject[c_ListMax];

		// Templates are shown only while cloning and hidden after the loop, so only the clones are
		// displayed.
		gobjEntryBase.SetActive(true);
		gobjRunBase.SetActive(true);

		Vector3	entryPos	= gobjEntryBase.transform.localPosition;
		Vector3	runPos		= gobjRunBase.transform.localPosition;

		for (int i=0; i<c_ListMax; i++) {
			// インスタンス生成
			GameObject		entry	= Instantiate(gobjEntryBase) as GameObject;
			entry.transform.parent				= gobjEntryBase.transform.parent;
			entry.transform.localPosition		= entryPos;
			entry.transform.localScale			= gobjEntryBase.transform.localScale;
			gobjEntryList[i]					= entry;

			// 一度閉じておく
			gobjEntryList[i].SetActive(false);


			// インスタンス生成
			GameObject		run	= Instantiate(gobjRunBase) as GameObject;
			run.transform.parent				= gobjRunBase.transform.parent;
			run.transform.localPosition			= runPos;
			run.transform.localScale			= gobjRunBase.transform.localScale;
			gobjRunList[i]						= run;

			// 一度閉じておく
			gobjRunList[i].SetActive(false);

			// Each clone sits 20 units below the previous one: clone 0 at the template's y, clone
			// 3 at y minus 60.
			entryPos.y		-= 20;
			runPos.y		-= 20;
		}

		gobjEntryBase.SetActive(false);
		gobjRunBase.SetActive(false);
	}
	
	public	void	Update()
	{
		if (QuestResData.resumeBattle.operationCountWork == null) {
			return;
		}
		for (int i=0; i<QuestResData.resumeBattle.operationCountWork.Length; i++) {
			// txtWorkList needs at least as many labels as operationCountWork has entries.
			txtWorkList[i].text	= "work" + i.ToString() + ":" + QuestResData.resumeBattle.operationCountWork[i].ToString();
		}
	}



	public	void	SetEntryList(string	text)
	{
		if (FFPrsDebug.operationEntryList == null) {
			return;
		}
		if (FFPrsDebug.operationEntryList.Count >= c_ListMax) {
			return;
		}
		if (gobjEntryList == null) {
			return;
		}
		FFPrsDebug.operationEntryList.Add(text);
		UpdateEntryList();
	}

	public	void	SetRunList(string	text)
	{
		if (FFPrsDebug.operationRunList == null) {
			return;
		}
		if (FFPrsDebug.operationRunList.Count >= c_ListMax) {
			return;
		}
		if (gobjRunList == null) {
			return;
		}
		FFPrsDebug.operationRunList.Add(text);
		UpdateRunList();
	}

	public	void	ResetOperationList(bool isDispUpdate)
	{
		if (FFPrsDebug.operationEntryList == null) {
			return;
		}

		// リストクリア
		FFPrsDebug.operationEntryList.Clear();
		FFPrsDebug.operationRunList.Clear();

		// Without isDispUpdate the old rows stay visible until later additions overwrite them from
		// index 0.
		if (isDispUpdate) {
			for (int i=0; i<c_ListMax; i++) {
				if (gobjEntryList != null) {
					gobjEntryList[i].SetActive(false);
				}
				if (gobjRunList != null) {
					gobjRunList[i].SetActive(false);
				}
			}
		}
	}



	private	void	UpdateEntryList()
	{
		// Rewrites every row up to the list count; rows past it keep their current state.
		for (int i=0; i<FFPrsDebug.operationEntryList.Count; i++) {
			gobjEntryList[i].SetActive(true);
			gobjEntryList[i].GetComponent<UILabel>().text	= FFPrsDebug.operationEntryList[i];
		}
	}

	private	void	UpdateRunList()
	{
		for (int i=0; i<FFPrsDebug.operationRunList.Count; i++) {
			gobjRunList[i].SetActive(true);
			gobjRunList[i].GetComponent<UILabel>().text	= FFPrsDebug.operationRunList[i];
		}
	}
}
