using UnityEngine;

/// <summary>
/// Runs the party (GameResData.player, the guest in slot 4) onto the exa opening and success
/// screens, as MenuQuestSupportCharacterController does for the support memoria: each member
/// runs in once loaded (SetAll puts them all in place at once), waits (IsWait), and runs out
/// (SetOut, IsAllEnd). Slots that are not enabled stay null.
/// </summary>
public class MenuQuestPartyCharacterController : MonoBehaviour
{
	public const float START_POS_X = -150f;
	public const float POS_X_STEP = 72f;

	GameObject ptPartyBase;
	GameObject[] ptPartyObjects;
	float[] mPosX;

	bool mIsInitialize = false;
	bool mIsRun = false;
	bool mIsOut = false;

	private void Start()
	{
		Init();
	}

	public void Init()
	{
		// The hidden base object is only a template for the members.
		ptPartyBase = transform.Find("PartyMember_Base").gameObject;
		ptPartyObjects = new GameObject[GameResData.PLAYER_MAX];
		mPosX = new float[GameResData.PLAYER_MAX];

		float PosX = START_POS_X;
		int _LoadOrder = 0;
		for (int i = 0; i < GameResData.PLAYER_MAX; i++)
		{
			if (GameResData.player[i] == null || !GameResData.player[i].enable)
			{
				continue;
			}
			GameObject go = Instantiate(ptPartyBase);
			go.transform.parent = ptPartyBase.transform.parent;
			go.transform.localScale = ptPartyBase.transform.localScale;
			go.transform.localPosition = ptPartyBase.transform.localPosition;
			go.name = "PartyMember" + i;

			// Members start off screen on the left and stop side by side.
			MenuQuestPartyCharacter chara = go.GetComponent<MenuQuestPartyCharacter>();
			chara.Initialize(i, GameResData.player[i].jobId, _LoadOrder, -(int)MenuQuestPartyCharacter.OUT_X, false);
			chara.SetPos(PosX);

			ptPartyObjects[i] = go;
			mPosX[i] = PosX;
			PosX += POS_X_STEP;
			_LoadOrder++;
		}
		ptPartyBase.SetActive(false);

		mIsInitialize = true;
	}

	private void Update()
	{
		// 読み込みが終わったら走って入る
		if (mIsInitialize && !mIsRun && !mIsOut && IsLoadFinish())
		{
			mIsRun = true;
			for (int i = 0; i < GameResData.PLAYER_MAX; i++)
			{
				if (ptPartyObjects[i] == null)
				{
					continue;
				}
				ptPartyObjects[i].GetComponent<MenuQuestPartyCharacter>().SetRun();
			}
		}
	}

	public bool IsLoadFinish()
	{
		if (!mIsInitialize)
		{
			return false;
		}
		for (int i = 0; i < GameResData.PLAYER_MAX; i++)
		{
			if (ptPartyObjects[i] == null)
			{
				continue;
			}
			if (!ptPartyObjects[i].GetComponent<MenuQuestPartyCharacter>().IsLoadFinish())
			{
				return false;
			}
		}
		return true;
	}

	// 全員を立ち位置に (走り出した後の退場中は何もしない)
	public void SetAll()
	{
		if (!mIsInitialize || mIsOut)
		{
			return;
		}
		mIsRun = true;
		for (int i = 0; i < GameResData.PLAYER_MAX; i++)
		{
			if (ptPartyObjects[i] == null)
			{
				continue;
			}
			Vector3 pos = ptPartyObjects[i].transform.localPosition;
			pos.x = mPosX[i];
			ptPartyObjects[i].transform.localPosition = pos;
			ptPartyObjects[i].GetComponent<MenuQuestPartyCharacter>().SetRun();
		}
	}

	public bool IsWait()
	{
		if (!mIsInitialize)
		{
			return false;
		}
		for (int i = 0; i < GameResData.PLAYER_MAX; i++)
		{
			if (ptPartyObjects[i] == null)
			{
				continue;
			}
			if (!ptPartyObjects[i].GetComponent<MenuQuestPartyCharacter>().IsWait())
			{
				return false;
			}
		}
		return true;
	}

	// 退場開始
	public void SetOut()
	{
		if (!mIsInitialize)
		{
			return;
		}
		mIsOut = true;
		for (int i = 0; i < GameResData.PLAYER_MAX; i++)
		{
			if (ptPartyObjects[i] == null)
			{
				continue;
			}
			ptPartyObjects[i].GetComponent<MenuQuestPartyCharacter>().SetOut();
		}
	}

	public bool IsAllEnd()
	{
		if (!mIsInitialize)
		{
			return false;
		}
		for (int i = 0; i < GameResData.PLAYER_MAX; i++)
		{
			if (ptPartyObjects[i] == null)
			{
				continue;
			}
			if (!ptPartyObjects[i].GetComponent<MenuQuestPartyCharacter>().IsEnd())
			{
				return false;
			}
		}
		return true;
	}
}
