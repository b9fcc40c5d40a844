/*
 * Builds a scrollable grid of every character whose basic material exists, one CharaMgr copy per
 * id, seven per row and 42 visible at a time. Start finds the ids, clones the template for each
 * one and lays them out. ListUpdate hides every entry, then redraws only the rows from
 * mStartNumber on at the grid's base position. A touch sends the entry's character id to
 * gobjMessageObj as SelectCharacter, moves the Joy pose and the cursor to it, and the arrow keys
 * scroll by one row.
 */
using UnityEngine;

public class DebugCC_CharaList : MonoBehaviour {
	/// <summary>
	/// Grid spacing: 80 to the right per column and 92 down per row (negative y).
	/// </summary>
	private const int		c_charaLenX		= 80;
	private const int		c_charaLenY		= -92;
	private const int		c_charaMax		= 220;
	private const int		c_charaLineNum	= 7;
	/// <summary>
	/// 42 entries is six rows of seven.
	/// </summary>
	private const int		c_dispCharaMax	= 42;	// 一度に表示するキャラ数

	public GameObject	gobjCopyObject;		// 元
	public GameObject	gobjCursor;			// 選択中アイコン
	/// <summary>
	/// Index 0 is the template object itself; the rest are clones.
	/// </summary>
	private GameObject[]	gobjCharacters;		// 複製後のキャラクターアドレス
	/// <summary>
	/// Maps a list index to a character id.
	/// </summary>
	private int[]			mIdTbl;				// キャラID
	private int				mCharaNum	= 0;	// キャラの数
	private int				mStartNumber;		// 表示開始行
	private int				mListLineMax;		// 一覧の最大値
	/// <summary>
	/// -1 means nothing is picked yet, so the first touch has no previous entry to reset.
	/// </summary>
	private int				mActiveCharaId	= -1;	// 選択中キャラ
	private bool			mIsInputEnable	= true;		// タッチ操作可能
	private int				mCharaTouchCnt	= 0;	// キャラをタッチしてから移動できるようになるまでのカウント

	private Vector3		mCharaBasePosition;	// キャラの配置初期値

	public GameObject gobjMessageObj;

	void Start () {
		// キャラ情報をコピーする
		mIdTbl	= new int[c_charaMax + 1];
		// Scans ids 220 down to 0 (221 tries), so the table is in descending id order; mIdTbl
		// holds all 221.
		for(int i=c_charaMax;i>=0;i--){
			Material t_mat	= Resources.Load("Character/BasicMaterial/job_" + i.ToString("000")) as Material;
			if(t_mat != null){
				// mCharaNum counts the ids found, and only the first mCharaNum slots are filled.
				mIdTbl[mCharaNum] = i;
				mCharaNum++;
			}
		}

		// 存在するキャラ数分だけテーブルをとる
		gobjCharacters	= new GameObject[mCharaNum];

		Vector3	vec	= gobjCopyObject.transform.localPosition;
		// The template becomes entry 0, and its position is the grid origin.
		gobjCharacters[0]	= gobjCopyObject;
		mCharaBasePosition	= vec;

		vec.x	+= c_charaLenX;

		for(int i=1; i<mCharaNum; ++i){
			// Every seventh entry starts a new row: entry 7 goes to column 0 with y lowered by 92.
			if((i%c_charaLineNum) == 0){
				vec.x	= gobjCopyObject.transform.localPosition.x;
				vec.y	+= c_charaLenY;
			}
			
			CopyCharacter(i, vec);
			vec.x	+= c_charaLenX;
		}
		mActiveCharaId	= -1;
		gobjCharacters[0].GetComponent<CharaMgr>().DebugInitCharacter(mIdTbl[0]);
		gobjCharacters[0].GetComponent<DebugCC_ListChara>().mId	= 0;

		gobjCursor.transform.localPosition	= gobjCharacters[0].transform.localPosition;

		// 行数のセット
		mListLineMax	= (mCharaNum / c_charaLineNum) + 1;

		// リストの描画
		ListUpdate();

		mIsInputEnable	= true;
	}

	// キャラの複製
	private void CopyCharacter(int id, Vector3 trans){
		gobjCharacters[id] = Instantiate(gobjCopyObject) as GameObject;
		gobjCharacters[id].transform.parent = gameObject.transform;
		gobjCharacters[id].transform.localScale = gobjCopyObject.transform.localScale;
		gobjCharacters[id].transform.localPosition = trans;

		// Each list entry loads the body only, with no weapon.
		gobjCharacters[id].GetComponent<CharaMgr>().DebugInitCharacter(mIdTbl[id]);

		gobjCharacters[id].GetComponent<DebugCC_ListChara>().mId = id;
	}

	// Update is called once per frame
	void Update () {
		if(mCharaTouchCnt > 0){
			mCharaTouchCnt--;
		}

		if(Input.GetKeyDown(KeyCode.DownArrow)){
			OnDown();
		}
		if(Input.GetKeyDown(KeyCode.UpArrow)){
			OnUp();
		}
	}

	// 上入力:情報行更新
	void OnUp(){
		// Already at row 0, the value is clamped and nothing is redrawn.
		mStartNumber--;
		if(mStartNumber < 0){
			mStartNumber = 0;
		}
		else{
			ListUpdate();
		}
	}

	// 下入力:情報行更新
	void OnDown(){
		mStartNumber++;
		if(mStartNumber >= mListLineMax){
			mStartNumber = mListLineMax -1;
		}
		else{
			ListUpdate();
		}
	}

	// リスト更新
	private void ListUpdate(){
		for(int i=0; i<mCharaNum; ++i){
			gobjCharacters[i].SetActive(false);
		}

		// Example: mStartNumber 2 shows entries 14 through 55, or fewer at the end. They are moved
		// so the first shown row sits at mCharaBasePosition.
		int		lineTop	= mStartNumber * c_charaLineNum;
		Vector3	vec		= mCharaBasePosition;
		for(int i=lineTop; i<mCharaNum && i<(lineTop+c_dispCharaMax); ++i){
			// The i != lineTop check keeps the first shown entry on the base row.
			if( (i%c_charaLineNum) == 0 && i != lineTop){
				vec.x	= mCharaBasePosition.x;
				vec.y	+= c_charaLenY;
			}
			
			gobjCharacters[i].transform.localPosition = vec;
			gobjCharacters[i].SetActive(true);
			vec.x	+= c_charaLenX;
		}
	}

	// 入力可能フラグ
	public void SetInpputEnable(bool enable){
		mIsInputEnable	= enable;
	}

	// キャラをタップしたとき
	void OnCharaTouch(int id){
		// While input is disabled a touch changes nothing, not even the cursor.
		if(!mIsInputEnable){
			return;
		}
		// id is a list index; mIdTbl turns it into the character id that is sent.
		gobjMessageObj.SendMessage("SelectCharacter",(int)mIdTbl[id]);

		// 前回選択キャラの表情が変わってたら元に戻す
		if(mActiveCharaId != -1){
			gobjCharacters[mActiveCharaId].GetComponentInChildren<CharaMgr>().ChangeSsAnim(CharaMgr.eCharaStat.Stay, true);
		}

		mActiveCharaId	= id;
		gobjCharacters[id].GetComponent<CharaMgr>().ChangeSsAnim(CharaMgr.eCharaStat.Joy, true);

		gobjCursor.transform.localPosition	= gobjCharacters[id].transform.localPosition;
	}
}
