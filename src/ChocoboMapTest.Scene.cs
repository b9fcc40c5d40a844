using UnityEngine;

/// <summary>
/// マップテストの場面: マップ作成の API (WebApiTest) は同じオブジェクトに付く
/// </summary>
public partial class ChocoboMapTest : MonoBehaviour
{
	void Awake()
	{
		if (GetComponent<WebApiTest>() == null)
		{
			gameObject.AddComponent<WebApiTest>();
		}
	}
}
