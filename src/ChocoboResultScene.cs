using UnityEngine;

/// <summary>
/// Root of the ChocoboResult scene (the dungeon's result): the scene's object carrying
/// ChocoboResult, with the member page's row made here (its blank stand-in would lie too deep to
/// get its exp gauge).
/// </summary>
public class ChocoboResultScene : MonoBehaviour
{
	void Awake()
	{
		GameObject scene = new GameObject("ChocoboResult");
		scene.SetActive(false);
		ChocoboResult result = scene.AddComponent<ChocoboResult>();
		GameObject view = new GameObject("memberView");
		view.transform.parent = scene.transform;
		result.memberView = view.AddComponent<ChocoboMemberStatus>();
		GameObject row = new GameObject("memberTemplate");
		row.transform.parent = view.transform;
		result.memberView.memberTemplate = row.AddComponent<ChocoboMember>();
		scene.SetActive(true);
		// A page of its own, shown by its turn; its row a template.
		view.SetActive(false);
		row.SetActive(false);
		DestroyImmediate(gameObject);
	}
}
