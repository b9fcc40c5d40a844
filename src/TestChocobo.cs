/*
 * Sets up ChocoboUI with the Shortcut and BoxButton types and adds three placeholder items to its
 * default item window. It wires ChocoboItemLongtap events to logging and to an indicator sprite
 * that fills during a long tap and hides when the tap ends or is cancelled.
 */
using UnityEngine;

public class TestChocobo : MonoBehaviour
{

	public ChocoboUI ui;
	public ChocoboItemLongtap longtapTest;
	public UISprite longtapTestIndicator;
	void Start ()
	{
		// The types are combined with |, so UIType acts as a flag set.
		ui.setUI (ChocoboUI.UIType.Shortcut | ChocoboUI.UIType.BoxButton);

		//アイテムウィンドウの構成もテスト
		ui.defaultItemWindow.addDispItem(Define.eItemType.none, 1);
		ui.defaultItemWindow.addDispItem(Define.eItemType.none, 1);
		ui.defaultItemWindow.addDispItem(Define.eItemType.none, 1);

		longtapTest.NormalTapAction += tap;
		longtapTest.LongTapAction += longtap;
		longtapTest.LongTapCountAction += longtapcount;
		longtapTest.LongTapCancelAction += longtapcancel;


		longtapTestIndicator.gameObject.SetActive (false);

	}

	void test ()
	{
		ui.startDispDefaultItem ();
	}

	void tap()
	{
		Utility.Log ("tap");
	}

	void longtap()
	{
		Utility.Log ("longtap");
		longtapTestIndicator.gameObject.SetActive (false);
	}

	void longtapcount()
	{
		longtapTestIndicator.gameObject.SetActive (true);
		// The float casts keep the ratio fractional: tapCounter 15 of longTapFrame 30 gives 0.5.
		longtapTestIndicator.fillAmount = (float)longtapTest.tapCounter / (float)longtapTest.longTapFrame;
	}

	void longtapcancel()
	{
		longtapTestIndicator.gameObject.SetActive (false);
	}
}
