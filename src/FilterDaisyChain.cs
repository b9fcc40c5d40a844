using UnityEngine;

/// <summary>
/// Ring of the catalogue's filter icons (weapon kinds, job skills; -1 = all): the icons wrap around
/// past the borders and the one nearest the centre is the choice. Same ring as AddElementDaisyChain;
/// each kind of ring keeps its own start and panel (statics per T).
/// </summary>
public abstract class FilterDaisyChain<T> : MonoBehaviour where T : FilterDaisyChain<T>
{
	public static readonly float ChainInterval = MainMenuScript.FilterSortWeaponInterval;
	public static readonly float ChainRightBorder = 400f;
	public static readonly float ChainLeftBorder = -400f;
	
	public static GameObject DraggablePanelObject { get; set; }
	public static T StartChain { get; set; }
	public T BeforeChain { get; set; }
	public T NextChain { get; set; }
	// The filter value this icon stands for (-1 = all).
	protected abstract int ChainValue { get; }
	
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
		
		T max_chain = StartChain;
		T temp_chain = StartChain.BeforeChain;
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
			if (temp_chain.getRelativePositionX() > ChainRightBorder)
			{
				temp_chain.transform.localPosition = new Vector3(temp_chain.NextChain.transform.localPosition.x - ChainInterval, 0f, 0f);
			}
			
			temp_chain = temp_chain.BeforeChain;
		} while (temp_chain != max_chain);
		
		T min_chain = StartChain;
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
			if (temp_chain.getRelativePositionX() < ChainLeftBorder)
			{
				temp_chain.transform.localPosition = new Vector3(temp_chain.BeforeChain.transform.localPosition.x + ChainInterval, 0f, 0f);
			}
			
			temp_chain = temp_chain.NextChain;
		} while (temp_chain != min_chain);
	}
	
	public float getRelativePositionX()
	{
		float x = 0f;
		if (DraggablePanelObject != null)
		{
			x = DraggablePanelObject.transform.localPosition.x + this.gameObject.transform.localPosition.x;
		}
		return x;
	}
	
	public static GameObject findCenterCategory()
	{
		GameObject center_category_object = null;
		
		T temp_chain = StartChain;
		do
		{
			float x_pos = temp_chain.getRelativePositionX();
			if (Mathf.Abs(x_pos) <= 2)
			{
				center_category_object = temp_chain.gameObject;
				break;
			}
			
			temp_chain = temp_chain.NextChain;
		} while (temp_chain != StartChain);
		
		return center_category_object;
	}
	
	public static GameObject findNearCenterCategory()
	{
		GameObject center_category_object;
		
		T temp_chain = StartChain;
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
		} while (temp_chain != StartChain);
		
		return center_category_object;
	}
	
	public static GameObject findCategoryObject(int category)
	{
		GameObject category_object;
		
		T temp_chain = StartChain;
		category_object = temp_chain.gameObject;
		do
		{
			if (temp_chain.ChainValue == category)
			{
				category_object = temp_chain.gameObject;
				break;
			}
			
			temp_chain = temp_chain.NextChain;
		} while (temp_chain != StartChain);
		
		return category_object;
	}
}
