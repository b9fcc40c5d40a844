/*
 * Puts FFPrsDebug.supportNum in a label and hides its object at Start.
 */
using UnityEngine;

public class QuestDebugSupport : MonoBehaviour
{
	public	UILabel		textSupportNum;


	void Start()
	{
		gameObject.SetActive(false);
		textSupportNum.text	= FFPrsDebug.supportNum.ToString();
	}


	private void OnSupportBtn()
	{

	}
}
