using UnityEngine;

/// <summary>
/// エクストラバトルの時間切れ/コンティニュー窓
/// </summary>
public class ExaContinueWindow : MonoBehaviour
{
	private static GameObject s_obj;
	private bool mIsTimeUp;

	// 場面では隠れて置かれ、時間切れで出る (Menu_ExaEntryRoot が出ているかを見る)
	void Awake(){ s_obj = gameObject; gameObject.SetActive(false); }

	public static GameObject GetGameObject(){ return s_obj; }
	public void SetEnable(bool isEnable){ s_obj = gameObject; gameObject.SetActive(isEnable); }
	public void SetTimeUp(){ mIsTimeUp = true; SetEnable(true); }
	public bool IsTimeUp(){ return mIsTimeUp; }
}
