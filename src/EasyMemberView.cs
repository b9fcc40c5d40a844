using UnityEngine;

/// <summary>
/// Small party member view of the bag screen: icon, level and leader mark; an empty slot shows
/// only its frame.
/// </summary>
public class EasyMemberView : MonoBehaviour
{
	public UISprite icon;
	public UILabel lvLabel;
	public GameObject leaderMark;
	public GameObject friendMark;
	public GameObject emptyFrame;

	private MenuCommon.MemoriaSet memoriaSet;

	public MenuCommon.MemoriaSet MemoriaSet
	{
		get { return memoriaSet; }
	}

	public void Initialize(MenuCommon.MemoriaSet memoria, bool is_leader, bool disp_leader, bool is_friend)
	{
		memoriaSet = memoria;
		bool isEmpty = memoria == null || memoria.Memoria == null;
		icon.gameObject.SetActive(!isEmpty);
		lvLabel.gameObject.SetActive(!isEmpty);
		emptyFrame.SetActive(isEmpty);
		leaderMark.SetActive(!isEmpty && is_leader && disp_leader);
		friendMark.SetActive(!isEmpty && is_friend);
		if (!isEmpty)
		{
			icon.atlas = AssetLoader.GetCharaAtlas();
			icon.spriteName = MenuCommon.GetIconSprName(1, memoria.Memoria.getUnitData().Id);
			lvLabel.text = memoria.Memoria.Lv.ToString();
		}
	}
}
