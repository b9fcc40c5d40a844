using UnityEngine;

/// <summary>
/// A memoria entry of the offline catalogue (ItemListScriptOffline). A tap shows the memoria's
/// picture enlarged (the offline menu has no memoria detail sheet).
/// </summary>
public class OfflineMemoriaListItem : MonoBehaviour
{
	// 並べ替え後の位置
	public int itemID;

	void OnClick()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScriptOffline.mainMenuOffline.dispIllustPreview(transform.Find("Character").GetComponent<UISprite>());
	}
}
