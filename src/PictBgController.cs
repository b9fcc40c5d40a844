using UnityEngine;

/// <summary>
/// The battle puzzle's background: each call swaps between the normal and the fever background
/// (child objects "Normal" and "Fever").
/// </summary>
public class PictBgController : MonoBehaviour
{
	bool mIsFever;

	public bool IsFever()
	{
		return mIsFever;
	}

	public void ChangeBg()
	{
		mIsFever = !mIsFever;
		Transform normal = transform.Find("Normal");
		Transform fever = transform.Find("Fever");
		if (normal != null) { normal.gameObject.SetActive(!mIsFever); }
		if (fever != null) { fever.gameObject.SetActive(mIsFever); }
	}
}
