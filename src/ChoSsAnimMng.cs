/*
 * Wraps a SpriteStudio animation root that lives somewhere below this object. Initialize arms a
 * search, and Update then looks each frame for a control prefab child and the root under it. Once
 * found, Update hooks the root's user-data and play-end callbacks and can swap in a material.
 * ChangeAnim runs a coroutine that waits until that root exists, so it may be called before the
 * search succeeds. User-data events are routed by part name either to FuncUserData or to a sound
 * effect, and play end is forwarded to FuncPlayEnd.
 */
using System.Collections;
using UnityEngine;
using Library_SpriteStudio.Data;

public class ChoSsAnimMng : MonoBehaviour {

	private Script_SpriteStudio_Root	ssRoot = null;
	private Material	mMaterial = null;
	private bool		initial;
	
	/// <summary>
	/// -1 means nothing has played yet. CoChangeAnim ignores a request whose id equals this value,
	/// so asking again for the current id does not restart it.
	/// </summary>
	private int playingID = -1;
	
	public delegate void callbackUserDataFunc( GameObject partsObj, AttributeUserData ssData );
	public callbackUserDataFunc FuncUserData;

	public delegate void callbackPlayEnd();
	public callbackPlayEnd FuncPlayEnd;

	void Awake() {
		initial = false;
		playingID = -1;
		
		FuncUserData = null;
		FuncPlayEnd = null;
	}
	
	/// <summary>
	/// Clears both public callbacks, so callers must assign FuncUserData and FuncPlayEnd after
	/// calling this. A null material leaves any material set by an earlier call in place.
	/// </summary>
	public void Initialize( Material mat = null ) {
		initial = true;
		ssRoot = null;
		playingID = -1;
		FuncUserData = null;
		FuncPlayEnd = null;
		if( mat != null ) {
			mMaterial = mat;
		}
	}
	
	public void ChangeAnim( int id, int playTimes = 0 ) {
		StartCoroutine( CoChangeAnim( id, playTimes ) );
	}
	
	// Update is called once per frame
	void Update () {
		if( initial ) {
			if( ssRoot == null ) {
				Script_SpriteStudio_ControlPrefab control_prefab = GetComponentInChildren< Script_SpriteStudio_ControlPrefab >();
				if( control_prefab ) {
					ssRoot = control_prefab.gameObject.GetComponentInChildren< Script_SpriteStudio_Root >();
					if( ssRoot ) {
						Utility.Log( "ssRoot Init" );
						
						// Assigning null before adding drops any handlers already on the root, so
						// only this object's handler is registered.
						ssRoot.FunctionUserData = null;
						ssRoot.FunctionUserData += new Library_SpriteStudio.FunctionCallBackUserData( UserDataFunc );
						
						ssRoot.FunctionPlayEnd = null;
						ssRoot.FunctionPlayEnd += new Library_SpriteStudio.FunctionCallBackPlayEnd( FunctionCallBackPlayEnd );

						initial = false;
						
						if( mMaterial != null ) {
							// Only slot 0 of the copied table is replaced, and then the whole
							// table is written back to the root.
							Material[]	tmpMaterials = ssRoot.TableMaterialCopy();
							tmpMaterials[0] = mMaterial;
							ssRoot.TableMaterialChange( tmpMaterials );
						}
					}
				}
			}
		}
	}
	
	IEnumerator CoChangeAnim( int id, int playTimes ) {
		// Waits one frame per pass. The root is only looked up after Initialize has set the search
		// flag, and until then this coroutine keeps waiting.
		while( ssRoot == null ) {
			yield return 0;
		}
		if( playingID != id ) {
			ssRoot.AnimationPlay( id, playTimes );
			playingID = id;
			Utility.Log( "CoChangeAnim : ID = " + playingID );
		}
	}
	
	public bool IsPlay() {
		if( ssRoot != null ) {
			return ssRoot.AnimationCheckPlay();
		}
		return false;
	}
	
	private void UserDataFunc( Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data, bool FlagWayBack )
	{
		Utility.Log( "UserDataFunc Call , " + playingID );
		switch( PartsName ) {
		case "UserData":
			Utility.Log( "PartsName = UserData" );
			if( FuncUserData != null ) {
				// Hands over the parent of the animation root's transform, which is one level
				// above the root, not the part that raised the event.
				FuncUserData( InstanceRoot.transform.parent.gameObject, Data );
			}
			break;
		case "Sound":
			Utility.Log( "PartsName = Sound" );
			SoundDataFunc( Data );
			break;
		} // switch
	}
	
	private void SoundDataFunc( AttributeUserData ssData )
	{
		// The key-frame text is used directly as the sound effect name.
		SoundDrv.PlaySe( ssData.Text );
	}
	
	private bool FunctionCallBackPlayEnd( Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl ) {
		Utility.Log( "FunctionCallBackPlayEnd Call , " + playingID );
		if( FuncPlayEnd != null ) {
			FuncPlayEnd();
		}
		// Always reports true back to the library.
		return true;
	}
}
