using UnityEngine;

/// <summary>
/// エクストラバトルの時間切れ/コンティニュー窓
/// </summary>
public class ExaContinueWindow : MonoBehaviour
{
	private static GameObject s_obj;
	private bool mIsTimeUp;

	void Awake(){ s_obj = gameObject; }

	public static GameObject GetGameObject(){ return s_obj; }
	public void SetEnable(bool isEnable){ s_obj = gameObject; gameObject.SetActive(isEnable); }
	public void SetTimeUp(){ mIsTimeUp = true; SetEnable(true); }
	public bool IsTimeUp(){ return mIsTimeUp; }
}
