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
		// 場面のカメラ (マップの大きさ合わせ ChocoboMap.MapResize が名前で探す)
		if (GameObject.Find("UI Root (Picross)/Camera") == null)
		{
			GameObject root = new GameObject("UI Root (Picross)");
			GameObject cam = new GameObject("Camera");
			cam.transform.parent = root.transform;
			cam.AddComponent<Camera>();
		}
	}
}
