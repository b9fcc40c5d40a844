using UnityEngine;

/// <summary>
/// Root of the Exa_Success scene (the won exa battle): the scene's object carrying Menu_ExaSuccess,
/// with the achievement list's row made here (its blank stand-in would lie too deep to get its
/// labels).
/// </summary>
public class MenuExaSuccessScene : MonoBehaviour
{
	void Awake()
	{
		GameObject scene = new GameObject("Exa_Success");
		scene.SetActive(false);
		Menu_ExaSuccess success = scene.AddComponent<Menu_ExaSuccess>();
		success.achieveWindow = new GameObject("achieveWindow");
		success.achieveWindow.transform.parent = scene.transform;
		Menu_ExaSuccessAchivement achieve = success.achieveWindow.AddComponent<Menu_ExaSuccessAchivement>();
		achieve.ScrollOriginalObj = new GameObject("ScrollOriginalObj");
		achieve.ScrollOriginalObj.transform.parent = success.achieveWindow.transform;
		achieve.ScrollOriginalObj.AddComponent<Menu_ExaSuccessAchiveDragContents>();
		scene.SetActive(true);
		DestroyImmediate(gameObject);
	}
}
