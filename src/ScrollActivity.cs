using UnityEngine;

/// <summary>
/// Guide text strip under the menu body; the text is its child "ActivityText".
/// </summary>
public class ScrollActivity : MonoBehaviour
{
	public void updateActivityText(string text)
	{
		transform.Find("ActivityText").GetComponent<UILabel>().text = text;
	}
}
