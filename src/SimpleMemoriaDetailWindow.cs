using UnityEngine;

/// <summary>
/// Plain memoria detail (name and picture) for a memoria the user need not own.
/// </summary>
public class SimpleMemoriaDetailWindow : MonoBehaviour
{
	public UILabel nameLabel;
	public UISprite charaSprite;

	public void dispDetailData(m_unit_character data)
	{
		nameLabel.text = data.Name;
		charaSprite.atlas = AssetLoader.GetCharaAtlas();
		charaSprite.spriteName = string.Format("Menu_Job_{0:D3}_0", data.Gid);
		gameObject.SetActive(true);
	}

	public void close()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
	}
}
