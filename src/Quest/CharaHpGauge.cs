using UnityEngine;

/// <summary>
/// 敵の HP ゲージ (表示用の値を持つ)
/// </summary>
public class CharaHpGauge : MonoBehaviour
{
	private int mHp;
	private int mMaxHp = 1;
	private bool mIsEnd;

	public void Initialize(int hp, int maxHp)
	{
		mMaxHp = Mathf.Max(1, maxHp);
		mHp = Mathf.Clamp(hp, 0, mMaxHp);
		mIsEnd = false;
		gameObject.SetActive(true);
		ShowHp();
	}

	public void SetHp(int hp){ mHp = Mathf.Clamp(hp, 0, mMaxHp); ShowHp(); }

	// The gauge's figures, "now / max", on its label.
	private void ShowHp()
	{
		UILabel label = GetComponent<UILabel>() ?? gameObject.AddComponent<UILabel>();
		label.text = mHp + " / " + mMaxHp;
	}
	public int GetHp(){ return mHp; }
	public float GetRate(){ return (float)mHp / mMaxHp; }

	// 倒れたので消す
	public void End()
	{
		mIsEnd = true;
		gameObject.SetActive(false);
	}
}
