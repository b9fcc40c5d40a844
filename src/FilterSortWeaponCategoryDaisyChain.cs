using UnityEngine;

/// <summary>
/// Ring of weapon kinds of the catalogue's weapon filter (-1 = all kinds): the icons wrap around
/// past the borders and the one nearest the centre is the choice. Same ring as
/// AddElementDaisyChain.
/// </summary>
public class FilterSortWeaponCategoryDaisyChain : MonoBehaviour
{
	public static readonly float ChainInterval = MainMenuScript.FilterSortWeaponInterval;
	public static readonly float ChainRightBorder = 400f;
	public static readonly float ChainLeftBorder = -400f;
	
	public enum Category
	{
		Weapon,
	}

	public Category FilterCategory { get; set; }

	public static GameObject DraggablePanelObject { get; set; }
	public static FilterSortWeaponCategoryDaisyChain StartChain { get; set; }
	public FilterSortWeaponCategoryDaisyChain BeforeChain { get; set; }
	public FilterSortWeaponCategoryDaisyChain NextChain { get; set; }
	public int WeaponCategory { get; set; }
	
	public static void chainUpdate()
	{
		if (StartChain == null)
		{
			return;
		}
		
		if (!StartChain.gameObject.activeSelf)
		{
			return;
		}
		
		FilterSortWeaponCategoryDaisyChain max_chain = StartChain;
		FilterSortWeaponCategoryDaisyChain temp_chain = StartChain.BeforeChain;
		while (temp_chain != StartChain)
		{
			if (max_chain.getRelativePositionX() < temp_chain.getRelativePositionX())
			{
				max_chain = temp_chain;
			}
			
			temp_chain = temp_chain.BeforeChain;
		}
		
		temp_chain = max_chain;
		do
		{
			if (temp_chain.getRelativePositionX() > FilterSortWeaponCategoryDaisyChain.ChainRightBorder)
			{
				temp_chain.transform.localPosition = new Vector3(temp_chain.NextChain.transform.localPosition.x - FilterSortWeaponCategoryDaisyChain.ChainInterval, 0f, 0f);
			}
			
			temp_chain = temp_chain.BeforeChain;
		} while (temp_chain != max_chain);
		
		FilterSortWeaponCategoryDaisyChain min_chain = StartChain;
		temp_chain = StartChain.NextChain;
		while (temp_chain != StartChain)
		{
			if (min_chain.getRelativePositionX() > temp_chain.getRelativePositionX())
			{
				min_chain = temp_chain;
			}
			
			temp_chain = temp_chain.NextChain;
		}
		
		temp_chain = min_chain;
		do
		{
			if (temp_chain.getRelativePositionX() < FilterSortWeaponCategoryDaisyChain.ChainLeftBorder)
			{
				temp_chain.transform.localPosition = new Vector3(temp_chain.BeforeChain.transform.localPosition.x + FilterSortWeaponCategoryDaisyChain.ChainInterval, 0f, 0f);
			}
			
			temp_chain = temp_chain.NextChain;
		} while (temp_chain != min_chain);
	}
	
	public float getRelativePositionX()
	{
		float x = 0f;
		if (FilterSortWeaponCategoryDaisyChain.DraggablePanelObject != null)
		{
			x = FilterSortWeaponCategoryDaisyChain.DraggablePanelObject.transform.localPosition.x + this.gameObject.transform.localPosition.x;
		}
		return x;
	}
	
	public static GameObject findCenterCategory()
	{
		GameObject center_category_object = null;
		
		FilterSortWeaponCategoryDaisyChain temp_chain = FilterSortWeaponCategoryDaisyChain.StartChain;
		do
		{
			float x_pos = temp_chain.getRelativePositionX();
			if (Mathf.Abs(x_pos) <= 2)
			{
				center_category_object = temp_chain.gameObject;
				break;
			}
			
			temp_chain = temp_chain.NextChain;
		} while (temp_chain != FilterSortWeaponCategoryDaisyChain.StartChain);
		
		return center_category_object;
	}
	
	public static GameObject findNearCenterCategory()
	{
		GameObject center_category_object;
		
		FilterSortWeaponCategoryDaisyChain temp_chain = FilterSortWeaponCategoryDaisyChain.StartChain;
		float near_distance = Mathf.Abs(temp_chain.getRelativePositionX());
		center_category_object = temp_chain.gameObject;
		do
		{
			float x_pos = temp_chain.getRelativePositionX();
			if (Mathf.Abs(x_pos) <= near_distance)
			{
				near_distance = Mathf.Abs(x_pos);
				center_category_object = temp_chain.gameObject;
			}
			
			temp_chain = temp_chain.NextChain;
		} while (temp_chain != FilterSortWeaponCategoryDaisyChain.StartChain);
		
		return center_category_object;
	}
	
	public static GameObject findCategoryObject(int category)
	{
		GameObject category_object;
		
		FilterSortWeaponCategoryDaisyChain temp_chain = FilterSortWeaponCategoryDaisyChain.StartChain;
		category_object = temp_chain.gameObject;
		do
		{
			if (temp_chain.WeaponCategory == category)
			{
				category_object = temp_chain.gameObject;
				break;
			}
			
			temp_chain = temp_chain.NextChain;
		} while (temp_chain != FilterSortWeaponCategoryDaisyChain.StartChain);
		
		return category_object;
	}
}
