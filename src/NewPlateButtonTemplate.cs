/*
 * Configures one plate purchase button from a plate type, a single-or-ten count, a price, info
 * text and an optional bonus, and forwards taps to the plate menu. Initialize picks the button
 * sprite, price colour, count label and coin icon by type. It toggles input by enabled and shows
 * either the plain or the boosted bonus panel. selectButton is guarded by a static semaphore
 * shared by all instances: the first accepted tap sets it, and the next Initialize call on any
 * button clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewPlateButtonTemplate : MonoBehaviour
{
	public static readonly string PlateButtonName_Gem  = "NewPlate_SearchBtn_0";
	public static readonly string PlateButtonName_Gil  = "NewPlate_SearchBtn_1";
	public static readonly string PlateIconName_Gem    = "Item_Jem";
	public static readonly string PlateIconName_Gil    = "Slot_Gil";
	public static readonly string PlateIconName_MogNut = "Slot_KupoNoMi";
	public static readonly string SalePriceColor = "[FFD800]";
	
	public static bool semaphore = false;
	
	public Menu_NewPlate plateMenu;
	public GameObject    buttonRoot;
	public UISprite      buttonIcon;
	public UILabel       buttonPrice;
	public UILabel       buttonNum;
	public UISprite      buttonCoinIcon;
	public UILabel       buttonInfo;
	public GameObject    bonusRoot;
	public GameObject    normalBonusRoot;
	public UILabel       normalBonusNum;
	public GameObject    boostBonusRoot;
	public UILabel       boostBonusNum;
	public UILabel       boostBonusRatio;
	public List<NewPlateAnimSet> buttonAnim;
	public ItemTemplateEnabledManager buttonEnableSetting;
	public BoxCollider   buttonCollider;
	
	private Menu_NewPlate.PlateType plateType;
	private bool   isChain;
	private string playPriceStr;
	
	public NewPlateButtonTemplate()
	{
	}

	public void Initialize(Menu_NewPlate.PlateType type, bool is_chain, string price_str, string info, bool enabled, bool is_sale, Menu_NewPlate.MogBonus bonus = null)
	{
		semaphore = false;
		
		plateType = type;
		isChain = is_chain;
		playPriceStr = price_str;
		
		buttonRoot.SetActive(true);
		// Only Gil gets the Gil button sprite; Gem and Nut both use the Gem sprite, and the coin
		// icon below is what tells Nut apart.
		if (plateType == Menu_NewPlate.PlateType.Gil)
		{
			buttonIcon.spriteName = PlateButtonName_Gil;
		}
		else
		{
			buttonIcon.spriteName = PlateButtonName_Gem;
		}

		if (is_sale)
		{
			// NGUI colour markup: the hex tag opens the colour and "[-]" restores the previous
			// one, so "300" becomes "[FFD800]300[-]".
			buttonPrice.text = string.Format("{0}{1}[-]", SalePriceColor, playPriceStr);
		}
		else
		{
			buttonPrice.text = playPriceStr;
		}
		
		// The count shown is 10 for a chain play and 1 otherwise.
		buttonNum.text = string.Format("{0}回", isChain ? 10 : 1);
		
		if ( plateType == Menu_NewPlate.PlateType.Gil )
		{
			buttonCoinIcon.spriteName = PlateIconName_Gil;
		}
		else if ( plateType == Menu_NewPlate.PlateType.Nut )
		{
			buttonCoinIcon.spriteName = PlateIconName_MogNut;
		}
		else
		{
			buttonCoinIcon.spriteName = PlateIconName_Gem;
		}
		buttonInfo.text = info;
		
		// Both the visual state and the collider are switched, so a disabled button neither looks
		// active nor receives touches.
		buttonEnableSetting.setEnabled(enabled);
		buttonCollider.enabled = enabled;
		
		if (bonus != null)
		{
			bonusRoot.SetActive(true);

			// Equal Normal and Bonus means no boost, so only the normal count shows; otherwise the
			// boosted count and RatioStr are shown instead.
			if (bonus.Normal == bonus.Bonus)
			{
				normalBonusRoot.SetActive(true);
				boostBonusRoot.SetActive(false);

				normalBonusNum.text = bonus.Normal.ToString();
			}
			else
			{
				normalBonusRoot.SetActive(false);
				boostBonusRoot.SetActive(true);
				
				boostBonusNum.text = bonus.Bonus.ToString();
				boostBonusRatio.text = bonus.RatioStr;
			}
		}
		else
		{
			bonusRoot.SetActive(false);
		}
	}

	private void selectButton()
	{
		// Taps are ignored while the menu animates or once any button has already accepted a tap
		// since the last Initialize.
		if (plateMenu.isPlayingAnim || semaphore)
		{
			return;
		}
		
		Utility.Log(string.Format("type:{0} chain:{1}", plateType, isChain));
		SoundDrv.PlaySe("se1001");
		semaphore = true;
		plateMenu.selectPlateButton(plateType, isChain);
	}

	/// <summary>
	/// Never returns null: an unset buttonAnim yields an empty list, so callers can iterate
	/// directly.
	/// </summary>
	public IEnumerable<NewPlateAnimSet> getAnimSet()
	{
		if (buttonAnim != null)
		{
			return buttonAnim;
		}
		return new List<NewPlateAnimSet>();
	}
}
