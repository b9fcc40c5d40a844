/*
 * Represents one page indicator dot that knows its page, shows optional new and notification
 * badges, and tells the plate menu which page was tapped. setEnabled switches between the on and
 * off sprites. Enabling plays the dot and badge animations and marks the point as selected.
 * Disabling stops the dot animation and either hides the badges, if the point was ever selected,
 * or only stops their animations.
 */
using UnityEngine;

public class NewPlatePagePointTemplate : MonoBehaviour
{
	public static readonly string PagePointName_Off = "NewPlate_ScrollPoint_0";
	public static readonly string PagePointName_On  = "NewPlate_ScrollPoint_1";
	
	public Menu_NewPlate plateMenu;
	public UISprite pointSpr;
	public Animation pointAnim;
	
	public GameObject newObj;
	public Animation newAnim;

	public GameObject exclamationObj;
	public Animation exclamationAnim;
	
	private int targetPage;
	private bool isSelected = false;
	
	public NewPlatePagePointTemplate()
	{
	}

	public void Initialize(int page, bool is_new, bool daily_notification)
	{
		targetPage = page;
		
		newObj.SetActive( is_new );
		exclamationObj.SetActive( daily_notification );
	}

	public void setEnabled(bool enable)
	{
		// Restores unit scale on the animated transform, since stopping an animation leaves
		// whatever scale it last set.
		pointAnim.transform.localScale = Vector3.one;
		pointSpr.spriteName = enable ? PagePointName_On : PagePointName_Off;
		
		if (enable)
		{
			isSelected = true;
			pointAnim.Play();
			newAnim.Play();
			exclamationAnim.Play();
		}
		else
		{
			pointAnim.playAutomatically = false;
			pointAnim.Stop();

			// isSelected is never cleared, so after the first visit every later deselect hides the
			// badges; only Initialize can show them again.
			if (isSelected)
			{
				newObj.SetActive(false);
				exclamationObj.SetActive(false);
			}
			else
			{
				newAnim.playAutomatically = false;
				newAnim.Stop();
				exclamationAnim.playAutomatically = false;
				exclamationAnim.Stop();
			}
		}
	}

	private void selectPoint()
	{
		// Passes the page index stored by Initialize to the menu.
		plateMenu.selectPagePoint(targetPage);
	}
}
