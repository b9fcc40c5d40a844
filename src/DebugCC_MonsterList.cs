/*
 * Lays out a grid of every monster whose basic material loads from Resources, for a debug
 * selection screen. Start scans ids 1 to 250 and records the ids it finds in mIdTbl. It then
 * reuses the template object as the first cell, clones it for the rest seven per row, and places
 * the cursor on the first cell.
 */
using UnityEngine;

public class DebugCC_MonsterList : MonoBehaviour {
	private const int c_charaLenX = 144;
	private const int c_charaLenY = -128;
	private const int c_charaMax = 250;
	private const int c_charaLineNum = 7;

	public GameObject gobjCopyObject;
	public GameObject gobjCursor;

	private GameObject[] gobjMonsters;
	private int[] mIdTbl;
	private int mCharaNum = 0;

	public GameObject gobjMessageObj;

	// Use this for initialization
	void Start () {
		mIdTbl = new int[c_charaMax];

		// 敵ID探索
		for(int i = 0; i < c_charaMax; i++)
		{
			int monsterId = i + 1;
			// Ids are zero-padded to three digits, so id 7 loads Mon_007; ids with no material are
			// skipped and leave no gap in mIdTbl.
			Material mat = Resources.Load("Monster/BasicMaterial/Mon_" + monsterId.ToString("000")) as Material;
			if(mat != null)
			{
				mIdTbl[mCharaNum] = monsterId;
				mCharaNum++;
			}
		}

		gobjMonsters = new GameObject[mCharaNum];

		Vector3 tmpVec;
		tmpVec = gobjCopyObject.transform.localPosition;

		gobjMonsters[0] = gobjCopyObject;
		tmpVec.x += c_charaLenX;

		for (int i = 1; i < mCharaNum; i++) {

			// A new row starts every seven cells: cell 7 returns x to the template's x and moves y
			// down by 128.
			if(((i % c_charaLineNum) == 0))
			{
				tmpVec.x = gobjCopyObject.transform.localPosition.x;
				tmpVec.y += c_charaLenY;
			}

			CopyCharacter( i, tmpVec );

			tmpVec.x += c_charaLenX;
		}

		gobjMonsters[0].GetComponent<CharaMgr> ().InitMonster (mIdTbl[0]);
		gobjMonsters[0].GetComponent<DebugCC_ListChara>().mId = 0;
		gobjMonsters[0].GetComponent<CharaMgr> ().ChangeSsAnim (CharaMgr.eCharaStat.Stand, true);

		gobjCursor.transform.localPosition = gobjMonsters[0].transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void CopyCharacter(int id, Vector3 trans)
	{
		gobjMonsters[id] = (GameObject)Instantiate (gobjCopyObject);
		gobjMonsters[id].transform.parent = this.gameObject.transform;
		gobjMonsters[id].transform.localScale = gobjCopyObject.transform.localScale;
		gobjMonsters[id].transform.localPosition = trans;

		gobjMonsters[id].GetComponent<CharaMgr> ().InitMonster (mIdTbl[id]);
		gobjMonsters[id].GetComponent<DebugCC_ListChara>().mId = id;
	}
}
