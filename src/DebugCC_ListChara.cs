/*
 * Forwards a touch on one list entry to gobjMessageObj as OnCharaTouch, passing mId, the entry's
 * index that DebugCC_CharaList assigns when it builds the grid.
 */
using UnityEngine;

public class DebugCC_ListChara : MonoBehaviour {
	public	int				mId;			// キャラ配列番号

	public GameObject gobjMessageObj;

	void OnCharaTouch(){
		gobjMessageObj.SendMessage("OnCharaTouch",(int)mId);
	}
}
