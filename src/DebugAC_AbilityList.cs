/*
 * A debug panel builds ten ability buttons in a two-column grid from one template and pages
 * through DebugResData.abilityData ten entries at a time. Each button forwards clicks, with its
 * slot index, to a message target, and it ignores clicks while its slot is empty.
 */
using UnityEngine;

public class DebugAC_AbilityBtn : MonoBehaviour {
	public GameObject gobjMsgObject;
	public UILabel labelName;
	private int mId;
	private bool mIsSet = true;

	public void Initialize(int id){
		mId = id;
	}

	/// <summary>
	/// An id of -1 blanks the label and disables the button.
	/// </summary>
	public void SetLabel(int id, string name){
		if (id == -1) {
			labelName.text = string.Empty ;
			mIsSet = false;
			return ;
		}
		mIsSet = true ;
		// Ids are shown with two digits, so id 7 with name "Fire" reads "07 Fire".
		labelName.text = id.ToString ("00") + " " + name.ToString ();
	}

	void OnAbilityBtn(){
		if (!mIsSet) {
			return;
		}
		// Sends the slot index 0 to 9 given by Initialize, not the ability id shown on the label.
		gobjMsgObject.SendMessage ("OnAbilityBtn", mId);
	}
}

public class DebugAC_AbilityList : MonoBehaviour {
	public GameObject gobjCopyObject;
	private GameObject[] gobjAbilitys;

	private const int c_createNum = 10 ;

	public int mPageNum;

	void Start () {
		Vector3 startTransform = gobjCopyObject.transform.localPosition ;
		Vector3 copyTransform  = gobjCopyObject.transform.localPosition ;
		gobjAbilitys = new GameObject[c_createNum];
		// The template itself becomes slot 0, so only nine copies are made.
		gobjAbilitys [0] = gobjCopyObject;
		gobjAbilitys [0].GetComponent<DebugAC_AbilityBtn> ().Initialize (0);
		for (int i = 1; i < c_createNum; ++i) {
			// Even slots stay in the template's column and odd slots move 300 to the right. Each
			// pair drops 80, so slot 5 lands at x+300, y-160.
			copyTransform.x = startTransform.x + 300*(i%2);
			copyTransform.y = startTransform.y - 80*(i/2);
			CopyAbility (i, copyTransform);
			gobjAbilitys [i].GetComponent<DebugAC_AbilityBtn> ().Initialize (i);
		}
		for (int i = 0; i < c_createNum; ++i) {
			// Every slot starts empty until SetAbilityData fills it.
			gobjAbilitys[i].GetComponent<DebugAC_AbilityBtn>().SetLabel(-1,string.Empty);
		}
	}

	private void CopyAbility(int id, Vector3 trans){
		gobjAbilitys [id] = (GameObject)Instantiate (gobjCopyObject);
		gobjAbilitys [id].transform.parent = gameObject.transform;
		gobjAbilitys[id].transform.localScale = gobjCopyObject.transform.localScale;
		gobjAbilitys [id].transform.localPosition = trans;
	}

	public void PageInit(){
		mPageNum = 0;
	}

	public void SetAbilityData(){
		for (int i = 0; i < c_createNum; ++i) {
			// Page 2 fills slots from entries 20 to 29, so abilityData must extend to the last
			// index of the current page.
			int id = mPageNum * c_createNum + i;
			gobjAbilitys [i].GetComponent<DebugAC_AbilityBtn> ().SetLabel (DebugResData.abilityData [id].id, DebugResData.abilityData [id].name);
		}
	}

	void OnUp(){
		if (mPageNum == 0) {
			return;
		}
		mPageNum--;
		SetAbilityData ();
	}

	void OnDown(){
		// With abilityNum 25, max is 2 and pages 0 to 2 are reachable. The last page reads entries
		// 20 to 29, past abilityNum (empty slots); a full 100 stops at page 9.
		int max = (DebugResData.abilityNum - 1) / c_createNum;
		if (mPageNum >= max) {
			return;
		}
		Debug.Log (mPageNum + " " + max);
		mPageNum++;
		SetAbilityData ();
	}
}
