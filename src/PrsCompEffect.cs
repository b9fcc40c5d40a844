/*
 * Plays the completion screen. Start shows the job sprite for the question's group. Update then
 * waits until the white effect's x scale reaches 2000, and only once swaps in the result window
 * and the character.
 */
using UnityEngine;


public class PrsCompEffect : MonoBehaviour
{
	public GameObject gobjResultScreen;
	public GameObject gobjCharacter;
	public GameObject gobjCharaPanel;
	public GameObject gobjWhiteEffect;
	public GameObject gobjResultWindow;
	
	bool mIsSetResultWindow;


	void Awake()
	{
		// Creates default question data when none is set, so Start can read grpId.
		if( PictResData.mondaiData == null ) PictResData.mondaiData = new PictResData.MondaiData();
	}


	void Start()
	{
		int grp_id = PictResData.mondaiData.grpId;

		UISprite uiSprite = gobjCharaPanel.GetComponent<UISprite>();
		// The "000" format pads to three digits: grpId 7 gives "Answer_Job_007_00".
		uiSprite.spriteName = "Answer_Job_" + grp_id.ToString("000") + "_00";


		mIsSetResultWindow = false;
	}

	
	void Update()
	{
		if( !mIsSetResultWindow )
		{
			if (gobjWhiteEffect.transform.localScale.x >= 2000f)
			{
				gobjResultWindow.SetActive(true);

				PrsResultWindow prsResultWindow = gobjResultWindow.GetComponent<PrsResultWindow>();
				prsResultWindow.Initialize();

				// This flag keeps the swap from running again on later frames.
				mIsSetResultWindow = true;

                gobjCharacter.SetActive(true);
                gobjResultScreen.SetActive(false);

                int grp_id = PictResData.mondaiData.grpId;
                UISprite uiSprite = gobjCharacter.GetComponentInChildren<UISprite>();
                uiSprite.spriteName = "Menu_Job_" + grp_id.ToString("000") + "_0";
            }
		}
	}
}
