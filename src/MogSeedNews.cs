/*
 * Rebuilds a list of bonus notices from a MogBonus and hands them to a cross-fade manager that
 * cycles through them. Initialize clears the old entries and clones the template once for the
 * target name and normal date. It adds a second clone announcing the ratio when Normal differs
 * from Bonus, then initializes and starts the fade. The template is hidden afterward, so it is
 * only ever used as a source for clones.
 */
using UnityEngine;

public class MogSeedNews : MonoBehaviour
{
	public GameObject infoList;
	public CrossFadeObjectManager listFade;

	public MogSeedNewsTemplate newsTemplate;
	
	public MogSeedNews()
	{
	}

	public void Initialize( Menu_NewPlate.MogBonus bonus )
	{
		// On a null bonus the existing list and fade are left untouched; only the template gets
		// hidden.
		if (bonus != null)
		{
			for (int i = 0, max = infoList.transform.childCount; i < max; i++)
			{
				// Unity destroys objects at the end of the frame, so childCount and the child
				// indexes stay stable while this loop runs.
				GameObject.Destroy(infoList.transform.GetChild(i).gameObject);
			}
			// Drops the references to the children being destroyed before new items are added.
			listFade.ItemList.Clear();
			
			MogSeedNewsTemplate instance = GameObject.Instantiate(newsTemplate) as MogSeedNewsTemplate;
			instance.transform.parent = infoList.transform;
			// Scale and position are reset after reparenting so the clone sits at the list origin
			// at unit size.
			instance.transform.localScale = Vector3.one;
			instance.transform.localPosition = Vector3.zero;
			instance.Initialize( string.Format("{0}プレゼント中！", bonus.getTargetName()), bonus.getNormalDateString() );
			instance.gameObject.SetActive( true );
			listFade.ItemList.Add( instance.gameObject );
			
			// This notice fills its labels through child lookups named "Info" and "Date" rather
			// than through the template's Initialize.
			if (bonus.Normal != bonus.Bonus)
			{
				MogSeedNewsTemplate instance2 = GameObject.Instantiate(newsTemplate) as MogSeedNewsTemplate;
				instance2.transform.parent = infoList.transform;
				instance2.transform.localScale = Vector3.one;
				instance2.transform.localPosition = Vector3.zero;
				instance2.transform.Find("Info").GetComponent<UILabel>().text = string.Format("期間限定で{0}が{1}倍！", bonus.getTargetName(), bonus.RatioStr);
				instance2.transform.Find("Date").GetComponent<UILabel>().text = bonus.getNormalDateString();
				instance2.gameObject.SetActive( true );
				listFade.ItemList.Add( instance2.gameObject );
			}
			
			// The fade is initialized only after every item is in ItemList, then started.
			listFade.Initialize();
			listFade.startAnimation();
		}
		
		newsTemplate.gameObject.SetActive(false);
	}
}
