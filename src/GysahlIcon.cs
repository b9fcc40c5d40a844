/*
 * Holds an icon sprite and its number label, with no behaviour of its own.
 */
using UnityEngine;

public class GysahlIcon : MonoBehaviour
{
	public UISprite iconSpr = null;
	public UILabel numLabel = null;
}
