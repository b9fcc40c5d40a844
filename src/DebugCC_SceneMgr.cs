/*
 * Slides this object sideways between screens 800 units apart, 40 units per frame, in response to
 * button messages. SetSceneMove changes the target screen index and enables the BoxCollider, which
 * Update disables again once x reaches 800 times that index.
 */
using UnityEngine;

public class DebugCC_SceneMgr : MonoBehaviour {
	private const int c_MoveLen = 800;
	private const int c_MoveSpeed = 40;

	private int mSceneId;
	private int mMoveVec;

	public GameObject gobjCharacterController;
	
	// Use this for initialization
	void Start () {
		mSceneId = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// 移動
		if( mMoveVec != 0 )
		{
			Vector3 pos = this.gameObject.transform.localPosition;
			if( 0 < mMoveVec )
			{
				pos.x += c_MoveSpeed;
				// Moving right from x=0 to screen 1 takes 20 frames and stops at x=800.
				if( pos.x >= (c_MoveLen*mSceneId) )
				{
					mMoveVec = 0;
					BoxColliderEnable(false);
				}
			}
			else
			{
				pos.x -= c_MoveSpeed;
				if( pos.x <= (c_MoveLen*mSceneId) )
				{
					mMoveVec = 0;
					BoxColliderEnable(false);
				}
			}

			this.gameObject.transform.localPosition = pos;
		}
	}

	public void SetSceneMove(int moveVec)
	{
		mSceneId += moveVec;
		mMoveVec = moveVec;
		BoxColliderEnable(true);
	}

	private void BoxColliderEnable(bool enable)
	{
		this.gameObject.GetComponent<BoxCollider>().enabled = enable;
	}

	private void OnBackBtn()
	{
		SetSceneMove(1);
		gobjCharacterController.GetComponent<DebugCC_CharaController>().DestroyCharacter();
	}

	private void OnStartBtn()
	{
		SetSceneMove(-1);
	}

	private void OnMonsterSelBtn()
	{
		SetSceneMove(1);
	}
}
