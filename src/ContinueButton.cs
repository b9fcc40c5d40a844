/*
 * Turns a held press into repeated calls. Once the press has lasted longtapFrame frames,
 * touchContinueCallMethod is sent, then sent again every longtapContinueFrame frames while the
 * press lasts. Counting happens in LateUpdate, one step per frame. OnPress, OnDrag and OnEnable
 * reset the counter or the press state.
 */
using UnityEngine;

public class ContinueButton : MonoBehaviour {
#region 変数
	/// <summary>
	/// Static, so its value is shared by every instance. Awake and OnEnable set it to true.
	/// </summary>
	static bool isEnabled = false;
	bool isPressing = false;
	bool isPressingContinue = false;
	int tapCounter = 0;
	public int longtapFrame = 30;
	public int longtapContinueFrame = 5;
	public GameObject touchBeginCallReceiver = null;
	public string touchBeginCallMethod = string.Empty;
	public GameObject touchContinueCallReceiver = null;
	public string touchContinueCallMethod = string.Empty;
	public float touchCancellDistance = 10.0f;

#endregion

#region MonoBehaviourメソッド

	void Awake(){
		isEnabled = true;
	}
	void LateUpdate(){
		if (isEnabled == true){
			if (isPressing == true){
				tapCounter ++;
				if (isPressingContinue == false){
					// With the defaults of 30 and 5, the first call comes on the 30th held frame.
					// After that a call comes every 5 frames, at frames 35, 40 and so on.
					if (tapCounter >= longtapFrame){
						isPressingContinue = true;
						tapCounter = 0;
						if (touchContinueCallReceiver != null && !string.IsNullOrEmpty(touchContinueCallMethod)){
							touchContinueCallReceiver.SendMessage(touchContinueCallMethod, null, SendMessageOptions.DontRequireReceiver);
						}
					}
				}else{
					
					if (tapCounter >= longtapContinueFrame){
						tapCounter = 0;
						if (touchContinueCallReceiver != null && !string.IsNullOrEmpty(touchContinueCallMethod)){
							touchContinueCallReceiver.SendMessage(touchContinueCallMethod, null, SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}else{
				// Any frame without a press clears the counter, so a hold must be continuous to
				// trigger.
				tapCounter = 0;
			}
		}
	}

	void OnPress(bool isPressed){
		isPressing = isPressed;
		isPressingContinue = false;
	}
	
	void OnDrag (Vector2 delta){
		// A single drag step of at least touchCancellDistance (10 by default) cancels the hold and
		// clears the counter. Smaller movements let the hold continue.
		if (delta.magnitude >= touchCancellDistance){
			Utility.Log("move dist:" + delta.magnitude);
			tapCounter = 0;
			isPressing = false;
			isPressingContinue = false;
		}
	}
	
	void OnEnable(){
		tapCounter = 0;
		isEnabled = true;
		isPressing = false;
		isPressingContinue = false;
	}
#endregion
}
