using UnityEngine;

/// <summary>
/// Sits on a label and shrinks its text horizontally to stay within maxWidth.
/// </summary>
public class AutoScaleLabel : MonoBehaviour
{
	// 0 = no limit.
	public float maxWidth = 0f;

	Vector3 mBaseScale = Vector3.zero;

	public void setString(string text)
	{
		UILabel label = GetComponent<UILabel>();
		if (mBaseScale == Vector3.zero)
		{
			mBaseScale = label.transform.localScale;
		}
		label.text = text;
		label.transform.localScale = mBaseScale;
		// Width on screen is the relative width times the x scale; a longer text is squeezed to
		// maxWidth, a shorter one keeps the base scale.
		float width = label.relativeSize.x * mBaseScale.x;
		if (maxWidth > 0f && width > maxWidth)
		{
			label.transform.localScale = new Vector3(mBaseScale.x * maxWidth / width, mBaseScale.y, mBaseScale.z);
		}
	}
}
