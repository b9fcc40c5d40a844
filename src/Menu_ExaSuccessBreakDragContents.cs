/*
 * Puts the given string into the single Text label.
 */
using UnityEngine;

public class Menu_ExaSuccessBreakDragContents : MonoBehaviour {
	public UILabel Text;
	
	public void setData( string rew_text )
	{
		Text.text = rew_text;
	}
}
