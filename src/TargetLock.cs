/*
 * Places a lock-on cursor above an enemy and keeps it there each frame. SetTarget toggles: passing
 * the current id again hides the cursor; otherwise it picks a vertical offset from size and a
 * cursor scale from the enemy's data, then plays an intro or idle animation. Update follows the
 * target, hides the cursor once the enemy is dead, and switches to idling after the intro ends.
 */
using UnityEngine;

public class TargetLock : MonoBehaviour {
	public GameObject gobjCursor;		//表示ターゲットのカーソル

	private GameObject gobjTarget;		//表示ターゲットの参照
	private bool mInAnim;
	/// <summary>
	/// -1 means no target; Update does nothing in that state.
	/// </summary>
	private int mId = -1;				//表示ターゲットのIDというか配列番号
	private Vector3 vec3Ofs;		//表示ターゲットとの位置のオフセット

	/// <summary>
	/// Cursor scales used when the enemy data gives no explicit cursor size.
	/// </summary>
	private const int c_smallSize = 110;
	private const int c_middleSize = 220;
	private const int c_largeSize = 330;

	//--------------------------
	//ターゲットを設定する
	//param id IDというか配列番号
	//--------------------------
	public bool SetTarget(GameObject target, int id, int size, bool isInAnim)
	{
		//同じだったら自分を消す
		if (mId == id)
		{
			gameObject.SetActive(false);
			mId = -1;
			return false;
		}

		//設定
		gameObject.SetActive(true);
		gobjTarget = target;
		mId = id;

		// Size 0 gives an offset of 40, 1 gives 140, and any other value gives 190.
		if (size == 0)
		{
			vec3Ofs = new Vector3(0.0f, 40.0f, 0.0f);
		}
		else if (size == 1)
		{
			vec3Ofs = new Vector3(0.0f, 140.0f, 0.0f);
		}
		else 
		{
			vec3Ofs = new Vector3(0.0f, 190.0f, 0.0f);
		}

		if (isInAnim)
		{
			gameObject.GetComponent<Animation>().Play("TargetLock_IN");
			mInAnim = true;
		}
		else
		{
			gameObject.GetComponent<Animation>().Play("TargetLock_Idling");
		}

		// A positive csize is used directly as the scale; otherwise gsize 0, 1 or anything else
		// picks 110, 220 or 330.
		if (GameResData.enemy[mId].csize > 0)
		{
			gobjCursor.transform.localScale = new Vector3(
				GameResData.enemy[mId].csize,
				GameResData.enemy[mId].csize,
				1.0f);
		}
		else if (GameResData.enemy[mId].gsize == 0)
		{
			gobjCursor.transform.localScale = new Vector3(
				c_smallSize,
				c_smallSize,
				1.0f);
		}
		else if (GameResData.enemy[mId].gsize == 1)
		{
			gobjCursor.transform.localScale = new Vector3(
				c_middleSize,
				c_middleSize,
				1.0f);
		}
		else
		{
			gobjCursor.transform.localScale = new Vector3(
				c_largeSize,
				c_largeSize,
				1.0f);
		}

		UpdateTranslate();
		
		return true;
	}

	//--------------------------
	//ターゲットの位置に移動する
	//--------------------------
	void UpdateTranslate()
	{
		gameObject.transform.localPosition = gobjTarget.transform.localPosition + vec3Ofs;
	}

	//--------------------------
	//ターゲットから抜ける
	//--------------------------
	public void OutTarget()
	{
		gameObject.SetActive(false);
		mId = -1;
	}

	//--------------------------
	//自分を外す
	//--------------------------
	// Update is called once per frame
	void Update () {

		if (mId == -1)
		{
			return;
		}

		UpdateTranslate();

		//攻撃対象が死んでいたら消す
		if (!gobjTarget.GetComponent<Enemy>().mIsLive)
		{
			gameObject.SetActive(false);
			mId = -1;
			return;
		}

		// Once the intro clip has stopped, the idle clip starts, and the flag ensures this happens
		// only once.
		if (mInAnim && !gameObject.GetComponent<Animation>().isPlaying)
		{
			gameObject.GetComponent<Animation>().Play("TargetLock_Idling");
			mInAnim = false;
		}
	}

	//--------------------------
	//ターゲットの設定IDを返す
	//--------------------------
	public int GetTargetId()
	{
		return mId;
	}
}
