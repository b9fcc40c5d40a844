/*
 * Turns NGUI press events into a normal tap, a long tap or a cancelled long tap, counting frames
 * in Update while the object is held.
 */
using UnityEngine;
using System;

public class ChocoboItemLongtap : MonoBehaviour 
{
	public int longTapDelay;					//タッチからロングタップ開始までの猶予フレーム
	public int longTapFrame;					//ロングタップ判定までにかかるフレーム
	
	//--------------------------------------------------
	
	public event Action NormalTapAction;			//通常のタップ
	public event Action LongTapAction;				//ロングタップ
	public event Action LongTapCountAction;			//ロングタップ（かけるまでもなくリアルタイムで呼ばれる）
	public event Action LongTapCancelAction;		//ロングタップキャンセル
	
	//--------------------------------------------------
	
	private int DelayCounter;						//遅延フレームカウンタ
	private int TapCounter;							//ロングタップ判定カウンタ
															//（値がlongTapFrame以上になるとロングタップ判定）
	private bool IsPressing;						//タッチされているか
	private bool IsFunctioned;						//アクション実行済みか
	
	//--------------------------------------------------
	
	public int tapCounter
	{
		get { return TapCounter; }
	}
	
	//--------------------------------------------------
	
	private void Initialize()
	{
		DelayCounter = 0;
		TapCounter = 0;
		IsFunctioned = false;
	}
	
	//--------------------------------------------------
	
	private void Update()
	{
		// After a press, longTapDelay frames pass before TapCounter counts; with a delay of 10 and
		// longTapFrame 30, LongTapAction fires on the 40th held frame, and LongTapCountAction runs
		// on each counting frame.
		if(IsPressing && !IsFunctioned)
		{
			if( DelayCounter >= longTapDelay)
			{
				TapCounter++;
				
				if( longTapFrame > 0 && LongTapCountAction != null )
				{
					LongTapCountAction();
				}
			}
			else
			{
				DelayCounter++;
			}
			
			// IsFunctioned is set only if a LongTapAction handler exists, so without one the
			// counting continues until release.
			if( TapCounter >= longTapFrame && LongTapAction != null )
			{
				LongTapAction();
				IsFunctioned = true;
			}
		}
	}
	
	//--------------------------------------------------
	
	private void OnPress( bool pressed )
	{
		if( enabled )
		{
			IsPressing = pressed;
			
			if( IsPressing )
			{
				Initialize();
			}
			else if( !IsFunctioned )
			{
				// A release still inside the delay counts as a normal tap; a later release before
				// the long tap fires calls LongTapCancelAction.
				if( TapCounter == 0 )
				{
					if( NormalTapAction != null )
					{
						NormalTapAction();
						IsFunctioned = true;
					}
				}
				else
				{
					if( LongTapCancelAction != null )
					{
						LongTapCancelAction();
					}
				}
			}
		}
	}
	
}
