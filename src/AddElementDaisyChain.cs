/*
 * Keeps a closed ring of scrolling elements, linked both ways through BeforeChain and NextChain,
 * wrapping inside a horizontal window; it also finds elements by position or type and starts a
 * short centring tween when one is pressed. Each element's on-screen x is its own local x plus the
 * panel's local x, and both the searches and the wrap pass read that value. The static StartChain
 * and DraggablePanelObject are shared by every element and must be set, with the ring closed,
 * before the static methods run.
 */
using UnityEngine;

public class AddElementDaisyChain : MonoBehaviour
{
	/// <summary>
	/// Spacing between neighbouring elements; the borders are the relative x limits past which
	/// chainUpdate wraps an element to the other end.
	/// </summary>
	public static readonly float ElementInterval = 64f;
	public static readonly float ElementRightBorder = 400f;
	public static readonly float ElementLeftBorder = -400f;
	
	public static GameObject DraggablePanelObject { get; set; }
	public static AddElementDaisyChain StartChain { get; set; }
	public AddElementDaisyChain BeforeChain { get; set; }
	public AddElementDaisyChain NextChain { get; set; }
	public int ElementType { get; set; }
	// The catalogue's filter rings (FilterSortWeaponCategoryDaisyChain, JobSkillFilterDaisyChain)
	// are this ring with their own start, panel and spacing.
	protected virtual GameObject Panel { get { return AddElementDaisyChain.DraggablePanelObject; } }
	protected virtual float Interval { get { return AddElementDaisyChain.ElementInterval; } }
	
	public static void chainUpdate(AddElementDaisyChain StartChain = null)
	{
		// A filter ring passes its own start; the element ring's is the default.
		StartChain = StartChain ?? AddElementDaisyChain.StartChain;
		if (StartChain == null)
		{
			return;
		}
		
		if (!StartChain.gameObject.activeSelf)
		{
			return;
		}
		
		AddElementDaisyChain max_chain = StartChain;
		AddElementDaisyChain temp_chain = StartChain.BeforeChain;
		while (temp_chain != StartChain)
		{
			// ターゲットオブジェクトのほうが位置が右なら変更
			if (max_chain.getRelativePositionX() < temp_chain.getRelativePositionX())
			{
				max_chain = temp_chain;
			}
			
			temp_chain = temp_chain.BeforeChain;
		}
		
		// Walking BeforeChain from the rightmost element means each element's NextChain has
		// already been placed when it is checked. For example, with Interval 64, an element at 420
		// whose NextChain is at -300 moves to -364.
		temp_chain = max_chain;
		do
		{
			// 右端の位置が閾値を超えたら移動
			if (temp_chain.getRelativePositionX() > AddElementDaisyChain.ElementRightBorder)
			{
				temp_chain.transform.localPosition = new Vector3(temp_chain.NextChain.transform.localPosition.x - temp_chain.Interval, 0f, 0f);
			}
			
			temp_chain = temp_chain.BeforeChain;
		} while (temp_chain != max_chain);
		
		// Mirror pass: find the leftmost element, then walk NextChain so that each element past
		// the left border lands one Interval right of its already placed BeforeChain.
		AddElementDaisyChain min_chain = StartChain;
		temp_chain = StartChain.NextChain;
		while (temp_chain != StartChain)
		{
			// ターゲットオブジェクトのほうが位置が左なら変更
			if (min_chain.getRelativePositionX() > temp_chain.getRelativePositionX())
			{
				min_chain = temp_chain;
			}
			
			temp_chain = temp_chain.NextChain;
		}
		
		temp_chain = min_chain;
		do
		{
			// 左端の位置が閾値を超えたら移動
			if (temp_chain.getRelativePositionX() < AddElementDaisyChain.ElementLeftBorder)
			{
				temp_chain.transform.localPosition = new Vector3(temp_chain.BeforeChain.transform.localPosition.x + temp_chain.Interval, 0f, 0f);
			}
			
			temp_chain = temp_chain.NextChain;
		} while (temp_chain != min_chain);
	}
	
	// 相対位置を求める
	public float getRelativePositionX()
	{
		// Without a panel the result is 0, which findCenterCategory counts as centred.
		float x = 0f;
		if (Panel != null)
		{
			x = Panel.transform.localPosition.x + this.gameObject.transform.localPosition.x;
		}
		return x;
	}
	
	// 一番センターに近いカテゴリを探す
	public static GameObject findCenterCategory()
	{
		GameObject center_category_object = null;
		
		// 距離2ドット以内を許容
		AddElementDaisyChain temp_chain = AddElementDaisyChain.StartChain;
		// Walks NextChain from StartChain and stops at the first element whose relative x is
		// between -2 and 2; the result is null if the walk gets back to the start without one.
		do
		{
			float x_pos = temp_chain.getRelativePositionX();
			if (Mathf.Abs(x_pos) <= 2)
			{
				center_category_object = temp_chain.gameObject;
				break;
			}
			
			temp_chain = temp_chain.NextChain;
		} while (temp_chain != AddElementDaisyChain.StartChain);
		
		return center_category_object;
	}
	
	// 一番センターに近いカテゴリを探す(何が何でも見つける)
	public static GameObject findNearCenterCategory(AddElementDaisyChain start = null)
	{
		GameObject center_category_object;
		
		AddElementDaisyChain temp_chain = start = start ?? AddElementDaisyChain.StartChain;
		float near_distance = Mathf.Abs(temp_chain.getRelativePositionX());
		center_category_object = temp_chain.gameObject;
		do
		{
			float x_pos = temp_chain.getRelativePositionX();
			// Because the test is <=, the later element in the walk wins on equal distances: with
			// elements at -64 and 64, and -64 visited first, 64 is returned.
			if (Mathf.Abs(x_pos) <= near_distance)
			{
				near_distance = Mathf.Abs(x_pos);
				center_category_object = temp_chain.gameObject;
			}
			
			temp_chain = temp_chain.NextChain;
		} while (temp_chain != start);
		
		return center_category_object;
	}
	
	// 指定カテゴリのオブジェクトを探す
	public static GameObject findCategoryObject(int category, AddElementDaisyChain start = null)
	{
		GameObject category_object;
		
		AddElementDaisyChain temp_chain = start = start ?? AddElementDaisyChain.StartChain;
		// If no element has the requested ElementType, the start element's object is returned.
		category_object = temp_chain.gameObject;
		do
		{
			if (temp_chain.ElementType == category)
			{
				category_object = temp_chain.gameObject;
				break;
			}
			
			temp_chain = temp_chain.NextChain;
		} while (temp_chain != start);
		
		return category_object;
	}
	
	/// <summary>
	/// Ignored while a centring tween is running (MysticElementAnimationObject is non-null) or when
	/// this element is already the centre object. Otherwise a helper object is tweened for 0.1 s
	/// from the clip range's x to this element's local x, MainMenuScript gets
	/// finishMysticElementAnim when it ends, and the target x is kept in
	/// MysticElementAnimatonMagnitude.
	/// </summary>
	private void pushCategory()
	{
		// 覚醒/効果発動のアニメーション中でなければ
		if (MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().MysticElementAnimationObject == null && MainMenuScript.ElementCenterObject != base.gameObject)
		{
			GameObject draggable_panel_object = AddElementDaisyChain.DraggablePanelObject;
			UIPanel draggable_panel = draggable_panel_object.GetComponent<UIPanel>();
			UIDraggablePanel draggable_component = draggable_panel_object.GetComponent<UIDraggablePanel>();
			Vector4 clipping_size = draggable_panel.clipRange;
			
			// 現在位置取得用オブジェクトを作る
			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().MysticElementAnimationObject = new GameObject("filter_anim_object");
			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().MysticElementAnimationObject.transform.localPosition = new Vector3(clipping_size.x, 0, 0);
			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().MysticElementAnimationObject.transform.localScale = Vector3.one;
			
			TweenPosition tweenObjectPosition = TweenPosition.Begin(MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().MysticElementAnimationObject, 0.1f, new Vector3(this.transform.localPosition.x, 0, 0));
			tweenObjectPosition.eventReceiver = MainMenuScript.MainMenuScriptObject;
			tweenObjectPosition.callWhenFinished = "finishMysticElementAnim";
			
			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().MysticElementAnimatonMagnitude = this.transform.localPosition.x;
			
			// Zeroing momentum stops the panel's remaining drag scroll while the tween runs.
			draggable_component.currentMomentum = Vector3.zero;
		}
	}
}
