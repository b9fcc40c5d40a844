/*
 * One option button. Initialize binds the master option and the user's purchase record, resets the
 * selection to 0 and draws the button. Each tap in selectIcon cycles the count and recalculates
 * cost in updateNum, then tells the entrance panel. updateNum splits the count between the
 * sale-priced units still available and normal-priced units, and picks the sale or normal display.
 */
using UnityEngine;

public class ChocoboOptionTemplate : MonoBehaviour {
	public UIAtlas defaultIconAtlas;
	
	public UISprite window;
	public UISprite icon;
	public UILabel name;
	public UILabel ep;
	public UILabel num;
	public ChocoboEntranceMain entrance;
	
	public GameObject normalObj;
	public GameObject saleObj;
	
	public UILabel saleEp;
	public UILabel saleRest;
	
	private m_chocobo_option optionData;
	public m_chocobo_option OptionData{
		get{return optionData;}
	}
	
	private int selectNum;
	public int SelectNum{
		get{return selectNum;}
	}
	
	private int calcEp;
	public int CalcEp{
		get{return calcEp;}
	}
	
	private u_chocobo_option userOptionData = null;
	public u_chocobo_option UserOptionData{
		get{return userOptionData;}
	}
	
	public void Initialize( m_chocobo_option opt, u_chocobo_option user_opt = null ) 
	{
		optionData = opt;
		selectNum = 0;
		calcEp = 0;
		if( user_opt == null )
			userOptionData = null;
		else
			userOptionData = user_opt;
		
		// Only type 1 sets the icon sprite. Other types keep the template's sprite.
		switch( optionData.Type )
		{
		case 1:
			{
				icon.spriteName = MenuCommon.GetIconSprName( optionData.Param1, optionData.Param2 );
				break;
			}
		}
		
		name.text = optionData.Name;
		
		updateNum();
	}
	
	private void selectIcon()
	{
		SoundDrv.PlaySe( "se1001" );
		
		selectNum++;
		// Cycles the count: with Limit 2, taps give 1, 2, 0, 1 and so on.
		if( selectNum > optionData.Limit )
		{
			selectNum = 0;
		}
		updateNum();
		entrance.selectOption( optionData );
	}
	
	private void updateNum()
	{
		bool isSale = false;
		int saleRestNum = 0;
		// A SaleLimit of 0 or less means no sale: saleRestNum stays 0 and every unit is charged at
		// the normal price.
		if( optionData.SaleLimit > 0 )
		{
			if( userOptionData == null )
			{
				saleRestNum = optionData.SaleLimit;
				if( optionData.SaleLimit > selectNum )
				{
					isSale = true;
				}
			}
			else
			{
				// Sale units still left after the user's earlier purchases, never below 0.
				saleRestNum = System.Math.Max( optionData.SaleLimit - userOptionData.Num, 0 );
				if( optionData.SaleLimit > userOptionData.Num + selectNum )
				{
					isSale = true;
				}
			}
		}
		
		// Example: SaleLimit 3, Num 1 and selectNum 4 give 2 units left, 2 bought on sale and 2 at
		// normal price. The cost is 2 times eP plus 2 times SaleeP, and the sale display is off
		// because 3 > 5 is false.
		int buySelect = System.Math.Min( saleRestNum, selectNum );
		int normalSelect = selectNum - buySelect;
		
		calcEp = optionData.eP * normalSelect + optionData.SaleeP * buySelect;
		
		normalObj.SetActive( !isSale );
		saleObj.SetActive( isSale );

		if( isSale )
		{
			saleEp.text = string.Format( "{0}eP", optionData.SaleeP );
			// Shows how many sale units would remain after the current selection.
			saleRest.text = string.Format( "残り{0}個", System.Math.Max( 0, saleRestNum - buySelect ) );
		}
		else
		{
			ep.text = string.Format( "{0}eP", optionData.eP );
		}
		
		if( selectNum > 0 )
		{
			window.spriteName = "Menu_SlotButton_2";
			num.text = string.Format( "x{0}", selectNum );
		}
		else
		{
			window.spriteName = "Menu_SlotButton_0";
			num.text = "";
		}
	}

	private UIAtlas getIconAtlas( Define.eItemType type )
	{
		// Plate items use the character atlas and the listed item types use the item atlas. Any
		// other type falls back to the default atlas.
		UIAtlas ret = defaultIconAtlas;
		switch( type )
		{
		case Define.eItemType.plate:
			ret = AssetLoader.GetCharaAtlas();
			break;
		
		case Define.eItemType.weapon:
		case Define.eItemType.ability:
		case Define.eItemType.element:
		case Define.eItemType.gil:
		case Define.eItemType.gem:
		case Define.eItemType.material:
		case Define.eItemType.unitExtension:
		case Define.eItemType.itemExtension:
		case Define.eItemType.eP:
		case Define.eItemType.mogNut:
		case Define.eItemType.stock:
		case Define.eItemType.ChocoboItem:
		case Define.eItemType.ChocoboBuff:
			ret = AssetLoader.GetItemAtlas();
			break;
		}
		
		return ret;
	}
}
