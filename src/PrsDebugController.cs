/*
 * Debug helpers that fill in the grid board from its solution in mResData.isNuri. SetClear marks
 * every cell at once, painting Nuri cells and marking the rest Batu. SetMoogle starts an Update
 * walk that paints one Nuri cell per frame. Initialize must run first to set mPrs and mResData.
 */
using UnityEngine;
using Analize;

using PrsRes;
using PrsEditor;

public class PrsDebugController : MonoBehaviour
{
	public GameObject gobjPaintController;

	PrsResData mResData;
	Prs_Play mPrs;
	
	//---------- For Moogle. ---------//
	
	bool mIsPlayMoogle;
	int mogPosX;
	int mogPosY;


	public void Initialize( Prs_Play resource )
	{
		mPrs = resource;
		mResData = resource.resData;
	}


	public void SetResData( PrsResData resDataR )
	{
		mResData = resDataR;
	}


	#region Debug Card
	
	//---------- Debug Card ---------//
	
	public void SetClear()
	{
		// The paint sound flag is off during the bulk update and back on after it.
		PictResData.isPlayPaintSe = false;
		
		PrsPaintController prsPaintController = gobjPaintController.GetComponent<PrsPaintController>();
		prsPaintController.AllHide();
		
		for( int x = 0; x < mPrs.Width; x++ )
		{
			for( int y = 0; y < mPrs.Height; y++ )
			{
				// isNuri is indexed row first, as [y][x].
				if( mResData.isNuri[ y ][ x ] == true )
				{
					prsPaintController.OnPaintUpdate( x, y, eAnalizeState.Non, eAnalizeState.Nuri );
					
					GameObject gobjPicrossData = GameObject.Find( "PicrossData" );
					gobjPicrossData.GetComponent<PrsQuestionController>().UpdateField( x, y, eAnalizeState.Nuri );			// Question to Nuri.
				}
				else
				{
					prsPaintController.OnPaintUpdate( x, y, eAnalizeState.Non, eAnalizeState.Batu );
					
					GameObject gobjPicrossData = GameObject.Find( "PicrossData" );
					gobjPicrossData.GetComponent<PrsQuestionController>().UpdateField( x, y, eAnalizeState.Batu );			// Question to Batu.
				}
			}
		}
		
		PictResData.isPlayPaintSe = true;
	}


	#endregion


	#region Debug Moogle
	
	//---------- Debug Moogle ---------//
	
	public void SetMoogle()
	{
		mIsPlayMoogle = true;
		mogPosX = 0;
		mogPosY = 0;
	}
	
	
	void Update()
	{
		if( mIsPlayMoogle == false ) return;
		
		int x = mogPosX, y = mogPosY;
		bool foundRequest = false;
		
		
		// Scans cells in row order from the saved position, skipping cells that are not Nuri, and
		// stops after painting one Nuri cell. With width 3 and row 0 being false, true, the first
		// frame checks (0,0), paints (1,0) and saves (2,0).
		do
		{
			foundRequest = false;
			
			PrsPaintController prsPaintController = gobjPaintController.GetComponent<PrsPaintController>();
			
			if( mResData.isNuri[ y ][ x ] == true )
			{
				prsPaintController.OnPaintUpdate( x, y, eAnalizeState.Non, eAnalizeState.Nuri );
				
				GameObject gobjPicrossData = GameObject.Find( "PicrossData" );
				gobjPicrossData.GetComponent<PrsQuestionController>().UpdateField( x, y, eAnalizeState.Nuri );			// Question to Nuri.
				foundRequest = true;
			}
			
			x++;
			if( x >= mPrs.Width )
			{
				x = 0;
				y++;
				
				// Past the last row, the walk ends and mIsPlayMoogle turns off.
				if( y >= mPrs.Height )
				{
					foundRequest = true;
					mIsPlayMoogle = false;
					break;
				}
			}
			
			mogPosX = x;
			mogPosY = y;
			
		} while( !foundRequest );
	}
	
	#endregion
}
