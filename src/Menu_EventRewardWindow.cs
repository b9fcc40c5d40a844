using UnityEngine;

/// <summary>
/// Reward window of a collaboration event: asks the server for the reward page of eventId and
/// opens it with the server's message.
/// </summary>
public class Menu_EventRewardWindow : MonoBehaviour
{
	public int eventId;
	public UILabel messageLabel;

	public string AccessURL { get; private set; }

	void pushGetReward()
	{
		SoundDrv.PlaySe("se1001");
		GameObject apiObj = new GameObject("collaboration_acceptreward_apiobj");
		apiObj.AddComponent<Collaboration_acceptreward>().startCheck(this, eventId);
	}

	public void finishGetAccessURL(string url, string message)
	{
		AccessURL = url;
		messageLabel.text = message;
		gameObject.SetActive(true);
		Application.OpenURL(url);
	}

	void pushClose()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
	}
}
