/*
 * Slides this object horizontally between pages 800 units apart. A button changes the target page
 * and direction, and Update moves the object 40 units per frame until x reaches 800 × mSceneId.
 * The BoxCollider is enabled for the whole slide and disabled on arrival. The Back button also
 * clears the loaded ability effects.
 */
using UnityEngine;

public class DebugAC_SceneMgr : MonoBehaviour {
	private const int c_MoveLen	= 800;
	private const int c_MoveSpeed	= 40;

	private int mSceneId;
	private int mMoveVec;

	public GameObject gobjCharacterController;
	public GameObject gobjAbilityList;

	// Use this for initialization
	void Start () {
		mSceneId	= 0;	
	}
	
	// Update is called once per frame
	void Update () {
		if(mMoveVec == 0){
			return;
		}

		Vector3	vec	= gameObject.transform.localPosition;

		if(mMoveVec < 0){
			vec.x	-= c_MoveSpeed;
			// Example: from x=0 with mSceneId 0, a category button sets mSceneId to -1 and the
			// object reaches -800 after 20 frames. The check allows overshoot, so x lands exactly
			// on the target only when the distance is a multiple of 40.
			if(vec.x <= c_MoveLen * mSceneId){
				mMoveVec		= 0;
				BoxColliderEnable(false);
			}
		}
		else{
			vec.x	+= c_MoveSpeed;
			if(vec.x >= c_MoveLen * mSceneId){
				mMoveVec		= 0;
				BoxColliderEnable(false);
			}
		}

		gameObject.transform.localPosition	= vec;
	}

	// シーン移動要求
	public void	SetSceneMove(int moveVec){
		// mSceneId changes by moveVec, and only the sign of moveVec picks the direction in Update.
		mSceneId		+= moveVec;
		mMoveVec		= moveVec;
		BoxColliderEnable(true);
	}

	// Collider操作
	private void BoxColliderEnable(bool enable){
		gameObject.GetComponent<BoxCollider>().enabled	= enable;
	}

	// ボタンでシーン移動
	void OnBackBtn(){
		SetSceneMove(1);
		gobjCharacterController.GetComponent<DebugAC_CharaController>().DestroyAbility();
	}
	void OnCommandBtn(){
		SetSceneMove(-1);
	}
	void OnSummonBtn(){
		SetSceneMove(-1);
	}
	void OnMonsterBtn(){
		SetSceneMove(-1);
	}

	void OnSuportBtn(){
		SetSceneMove(-1);
	}
}
