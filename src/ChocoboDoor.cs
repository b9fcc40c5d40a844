/*
 * Thin view over the door header. It switches the door sprite between its open and closed names,
 * sets the eP and difficulty label text, and shows or hides two related objects. It keeps no state
 * of its own.
 */
using UnityEngine;

public class ChocoboDoor : MonoBehaviour {
	public UISprite door;
	public GameObject other;
	public UILabel ep;
	public UILabel difficult;
	public GameObject epObj;

	private static readonly string DoorSpr_Open = "ChocoDun_Door_1" ;
	private static readonly string DoorSpr_Close = "ChocoDun_Door_0";

	public void setDoor( bool is_open )
	{
		door.spriteName = is_open ? DoorSpr_Open : DoorSpr_Close ;
	}

	public void setEp( string ep_text )
	{
		ep.text = ep_text;
	}

	public void dispOthers( bool setting )
	{
		other.SetActive( setting );
	}

	public void setDifficult( string d_text )
	{
		difficult.text = d_text;
	}

	public void dispEp( bool setting )
	{
		epObj.SetActive( setting );
	}

}
