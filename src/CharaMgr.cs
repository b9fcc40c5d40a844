/*
 * Manages one character's SpriteStudio animation objects, which are held in gobjAnimList: base
 * objects, plus attack and special objects that are instantiated from prefabs and appended at
 * runtime. Init methods either swap materials at once or set mLoadCnt or mIsRequest, and Update
 * finishes the material swap once child objects and CharacterLoader data are ready. ChangeSsAnim
 * and GetActiveObject map an eCharaStat value to one object. Values below the base animation count
 * use the base object, a value equal to the count uses the attack object, and larger values use
 * the special object. Callers can poll IsLoadEnd, because ChangeSsAnim returns null while loading.
 */
using UnityEngine;

public partial class CharaMgr : MonoBehaviour {
	//キャラクターのステータス
	public enum eCharaStat
	{
		Stay,
		Stand,
		Joy,
		Down,

		Max,
	};

	public enum eStatus
	{
		actionEnd,
		damage,
		heal,
		sound,
		position,
		drain,

		max,
	}
	
	/// <summary>
	/// Index in gobjAnimList of the object that holds the base animations; set by SetAnimOfs and 0
	/// until then.
	/// </summary>
	private int mBaseAnimOfs;
	
	//アニメリクエスト
	private bool	mIsRequest = false;
	/// <summary>
	/// Loop flag saved by ChangeSsAnim while a request is pending, so Update can replay the
	/// animation with it.
	/// </summary>
	private bool	mReqLoop;
	
	//ロード待ちカウンタ
	private int		mLoadCnt = 0;
	
	//キャラクターのID
	private int		mId = 0;	//スラ リヤ カイ など
	
	/// <summary>
	/// Index in gobjAnimList of the appended attack animation object; -1 means there is none.
	/// mSpAnimId works the same way for the special object.
	/// </summary>
	private int		mAtkAnimId = -1;
	private int		mSpAnimId = -1;
	
	/// <summary>
	/// Last eCharaStat passed to ChangeSsAnim, stored as an int; GetActiveObject uses it to pick
	/// the visible object.
	/// </summary>
	private int		mActiveId;
	
	private Material		mCharacterMaterial;
	
	private Material		mWeaponMaterial;
	private Vector3			basePosition;
	
	//アニメの再生物
  	public GameObject[] gobjAnimList;
	
	/// <summary>
	/// Character ID whose data InitCharacterBasicPre is waiting for; reset to -1 once Update
	/// applies it.
	/// </summary>
	private int       mRequestId = -1;
	
	/// <summary>
	/// Hides every object, then shows only the one GetActiveObject picks, so at most one is
	/// visible.
	/// </summary>
	public void SetActive( bool isActive )
	{
		for( int i = 0; i < gobjAnimList.Length; i++ )
		{
			gobjAnimList[i].SetActive( false );
		}
		if( isActive ) GetActiveObject().SetActive( true );
	}
	
	public void MonsterPositionInit()
	{
		for( int i = 0; i < gobjAnimList.Length; i++ )
		{
			if( gobjAnimList[i].transform.childCount > 0 )
			{
				// FMじゃRootSSじゃないみたいだからとりあえず入ってるObjectで・・
				var obj = gobjAnimList[i].transform.GetChild(0);
				Transform t = obj.Find("Chara_Move");
				// Children without a Chara_Move transform are skipped.
				if(t==null)continue;
				t.localPosition = Vector3.zero;
			}
		}
	}

  	void Update () 
	{
		// mLoadCnt is set to 10 after objects are added, but here it only acts as a nonzero flag
		// and is cleared to 0 once the swap completes.
		if(0 < mLoadCnt)
		{
			for( int i = 0; i < gobjAnimList.Length; i++ )
			{
				// Returns and retries next frame until every animation object has a child.
				if (gobjAnimList[i].transform.childCount == 0)
				{
					return;
				}
			}

			CharacterLoader.CharaData charaData = CharacterLoader.GetData(mId);
			
			// Returns and retries each frame until the base material for mId has loaded.
			if(charaData.baseMaterial ==null) return;

			for( int j = 0; j < gobjAnimList.Length; j++ )//何がなんでも全アニメーションのマテリアル差し替え
			{
				// Each object is activated first because GetComponentInChildren without arguments
				// skips inactive objects.
				gobjAnimList[j].SetActive(true);
				
				Script_SpriteStudio_Root ssRoot = gobjAnimList[j].GetComponentInChildren<Script_SpriteStudio_Root>();
	 			mCharacterMaterial = charaData.baseMaterial;
				
				charaData.baseMaterial.shader = Shader.Find("Custom/SpriteStudio5/Mix");
				// Only entries at indices 0, 4, 8 and so on are checked; of those, entries whose
				// name contains "Job" get the character material.
				for (int i = 0; i < ssRoot.TableMaterial.Length; i += 4)
				{
					if(ssRoot.TableMaterial[i].name.IndexOf("Job") >= 0 )
						ssRoot.TableMaterial[i] = charaData.baseMaterial;
				}
			}
			if( mWeaponMaterial != null )
			{
				SetWeaponMaterialSub( mAtkAnimId, mWeaponMaterial );
				if(mSpAnimId!=-1) SetWeaponMaterialSub( mSpAnimId, mWeaponMaterial );
			}
			
			// After the swap, every object is hidden and only index 0 is shown.
			for( int j = 0; j < gobjAnimList.Length; j++ )//何がなんでも全アニメーションのマテリアル差し替え
			{
				gobjAnimList[j].SetActive(false);
			}

			gobjAnimList[0].SetActive(true);

			mLoadCnt = 0;
		}

		// Pending request set by InitCharacterBasicPre; retried every frame until data for
		// mRequestId has a base material.
		if( mIsRequest == true )
		{			
			CharacterLoader.CharaData charaData = CharacterLoader.GetData(mRequestId);
			
			if( charaData == null || charaData.baseMaterial == null ) return;
			if(gobjAnimList == null) return;
			
			mCharacterMaterial = charaData.baseMaterial;
			
			for( int i = 0; i < gobjAnimList.Length; i++ )
			{
				if(gobjAnimList[i]==null)
					continue;
				gobjAnimList[i].SetActive(true);
			
				Script_SpriteStudio_Root ssRoot = gobjAnimList[i].GetComponentInChildren<Script_SpriteStudio_Root>();
	            ssRoot.TableMaterial[0] = charaData.baseMaterial;
				gobjAnimList[i].SetActive(false);
			}
			gobjAnimList[0].SetActive(true);
			mIsRequest = false;
			mRequestId = -1;
			// Replays the animation that ChangeSsAnim stored while the request was pending.
			if( mActiveId != -1 )
			{
				ChangeSsAnim( (eCharaStat)mActiveId, mReqLoop );
			}
		}
	}
	
	/// <summary>
	/// Returns true as soon as any active, non-null object's root reports that it is playing.
	/// </summary>
	public bool IsPlaying()
	{
		for( int i = 0; i < gobjAnimList.Length; i++ )
		{
			if(gobjAnimList[i]==null)
				continue;
			if( gobjAnimList[i].activeSelf == false ) continue;
			Script_SpriteStudio_Root ssRoot = gobjAnimList[i].GetComponentInChildren<Script_SpriteStudio_Root>();
			if( ssRoot == null ) continue;
			if( ssRoot.StatusIsPlaying == true )
			{
				return true;
			}
		}
		return false;
	}
  
  	public void InitListCharacter(int id) 
	{
  		mId = id;
  	}
  	
	public void SetAnimOfs( int ofs )
	{
		mBaseAnimOfs = ofs;
	}
	
  	/// <summary>
  	/// Activates each object temporarily to find its root, replaces entries named with "Job" or
  	/// "Mon", then restores the object's previous active state.
  	/// </summary>
  	public void SetMaterial(Material mat) 
	{
 		if(gobjAnimList == null) return;
		
		mCharacterMaterial = mat;
	
		for( int i = 0; i < gobjAnimList.Length; i++ )
		{
			if(gobjAnimList[i]==null)
				continue;
			bool isActive;
			isActive = gobjAnimList[i].activeSelf;
			
			gobjAnimList[i].SetActive(true);

			Script_SpriteStudio_Root ssRoot = gobjAnimList[i].GetComponentInChildren<Script_SpriteStudio_Root>();
			for (int j = 0; j < ssRoot.TableMaterial.Length; j += 4)
			{
				// The Weapon check comes first, so entries whose names contain "Weapon" keep their
				// material and are left to SetWeaponMaterialSub.
				if(ssRoot.TableMaterial[j].name.IndexOf("Weapon") >= 0 )
					continue;
				if(ssRoot.TableMaterial[j].name.IndexOf("Job") >= 0 || ssRoot.TableMaterial[j].name.IndexOf("Mon") >= 0 )
            		ssRoot.TableMaterial[j] = mat;
			}

			gobjAnimList[i].SetActive(isActive);
		}
  	}
	
	/// <summary>
	/// Appends the basic and the optional special attack objects; mLoadCnt makes Update apply the
	/// materials.
	/// </summary>
	public void AddAttackAnim(GameObject basicAnim,GameObject mysticAnim)
	{	
		for( int j = 0; j < gobjAnimList.Length; j++ )
		{
			gobjAnimList[j].SetActive(false);
		}
		
		gobjAnimList[0].SetActive(true);
		mAtkAnimId = AddAnim(basicAnim);
		
		if(mysticAnim!=null)
		{
	        mSpAnimId = AddAnim(mysticAnim);
		}
		mLoadCnt = 10;
	}
  	
  	//Chara_Basic.prefab、イベント成功判定クラスと同じゲームオブジェクトにアタッチ
  	public void InitCharacter(int id, int weaponType = -1, int weaponId = -1) 
	{
  		mId = id;
		
  		if(gobjAnimList == null) return;
		
		CharacterLoader.CharaData charaData = CharacterLoader.GetData(mId);
			
		for( int i = 0; i < gobjAnimList.Length; i++ )
		{
			if(gobjAnimList[i]==null)
				continue;
			gobjAnimList[i].SetActive(true);
		
			Script_SpriteStudio_Root ssRoot = gobjAnimList[i].GetComponentInChildren<Script_SpriteStudio_Root>();
			
            ssRoot.TableMaterial[0] = charaData.baseMaterial;
			mCharacterMaterial = charaData.baseMaterial;
			gobjAnimList[i].SetActive(false);
		}
		gobjAnimList[0].SetActive(true);

		for( int i = 0; i < gobjAnimList.Length; i++ )
		{
			gobjAnimList[i].SetActive(false);
		}
			
		gobjAnimList[0].SetActive(true);
		
		// id is overwritten with 0, so the path always ends in _00_Control; the character ID is
		// already stored in mId.
		id = 0;
 		string basicAttackAnimationFilePath = "Character/BasicAttackAnimation/Job_Common_Attack_" + (id).ToString("00") + "_Control";
		GameObject basicAttackAnimationGameObject = Resources.Load(basicAttackAnimationFilePath) as GameObject;
		mAtkAnimId = AddAnim( basicAttackAnimationGameObject );
		mLoadCnt = 10;
	}
	
	/// <summary>
	/// Grows the array by one and returns the new index; for example, with a length of 3 the new
	/// object goes to index 3 and 3 is returned.
	/// </summary>
	private  int AddAnim( GameObject spAnim )
	{
		GameObject[] work = gobjAnimList;
		int len = gobjAnimList.Length;
		gobjAnimList = new GameObject[ len + 1 ];
		for( int i = 0; i < len; i++ )
		{
			gobjAnimList[i] = work[i];
		}
		
		gobjAnimList[len] = (GameObject)GameObject.Instantiate( spAnim );
		// The new object is parented to this object at zero offset and unit scale.
		gobjAnimList[len].transform.parent = gameObject.transform;
		gobjAnimList[len].transform.localPosition = Vector3.zero;
		gobjAnimList[len].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		return len;
	}
	
	/// <summary>
	/// Destroys the attack and special objects, then keeps only the first Length minus num entries,
	/// which relies on AddAnim having appended them at the end. For example, with a length of 5 and
	/// both objects present, entries 0 to 2 remain.
	/// </summary>
	public void SubAnim()
	{
		int num = 0;
		if( mAtkAnimId != -1 )
		{
			num++;
			Destroy( gobjAnimList[mAtkAnimId] );
		}
		if( mSpAnimId != -1 )
		{
			num++;
			Destroy( gobjAnimList[mSpAnimId] );
		}
		if(num == 0) return;
		mAtkAnimId = -1;
		mSpAnimId = -1;
		
		GameObject[] work = gobjAnimList;
		int len = gobjAnimList.Length - num;
		gobjAnimList = new GameObject[ len ];
		for( int i = 0; i < len; i++ )
		{
			gobjAnimList[i] = work[i];
		}
	}
	
	public void SetWeaponMaterial(Material mat)
	{
		mWeaponMaterial = mat;
	}
	
	public void SetWeaponUpdate()
	{
		SetWeaponMaterialSub( mAtkAnimId, mWeaponMaterial );
		SetWeaponMaterialSub( mSpAnimId, mWeaponMaterial );
	}
	
	public Material GetWeaponMaterial()
	{
		return mWeaponMaterial;
	}
	
	private void SetWeaponMaterialSub( int id, Material mat )
	{
		if(id == -1) return;
		if( gobjAnimList.Length <= id ) return;
		
		// The true argument includes inactive children, so objects hidden by Update are still
		// found.
		Script_SpriteStudio_Root ssRoot = gobjAnimList[id].GetComponentInChildren<Script_SpriteStudio_Root>( true );
		
		if( mat == null ) return;
		if( ssRoot == null ) return;
		for (int i = 0; i < ssRoot.TableMaterial.Length; i += 4)
		{
			if(ssRoot.TableMaterial[i].name.IndexOf("Weapon") >= 0 )
				ssRoot.TableMaterial[i] = mat;
		}
	}
	
	/// <summary>
	/// Replaces the attack object at the same index with another numbered prefab, then sets
	/// mLoadCnt so Update reapplies the materials.
	/// </summary>
	public void DebugChangeAttackAnim( int type )
	{
		if( mAtkAnimId == -1 ) return;
		
		string path = "Character/BasicAttackAnimation/Job_Common_Attack_" + type.ToString("00") + "_Control";
		GameObject obj = Resources.Load(path) as GameObject;
		if(obj == null)
		{
			Utility.Log("AttackAnim == NULL");
		}
		Destroy( gobjAnimList[mAtkAnimId] );
		gobjAnimList[mAtkAnimId] = (GameObject)GameObject.Instantiate( obj );
		gobjAnimList[mAtkAnimId].transform.parent = gameObject.transform;
		gobjAnimList[mAtkAnimId].transform.localPosition = Vector3.zero;
		gobjAnimList[mAtkAnimId].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		mLoadCnt = 10;
	}
	
	/// <summary>
	/// If the data or its material isn't ready, hides everything and sets mIsRequest so Update
	/// applies it later; otherwise sets slot 0 of each object's material table right away.
	/// </summary>
	public void InitCharacterBasicPre(int id)
	{
		if( id < 0 ) return;
		
		CharacterLoader.CharaData charaData = CharacterLoader.GetData(id);
		
		if( charaData == null )
		{
			mIsRequest = true;
			mRequestId = id;
			for( int i = 0; i < gobjAnimList.Length; i++ )
			{
				if(gobjAnimList[i]==null)
					continue;
				gobjAnimList[i].SetActive(false);
			}
			return;
		}
		if( charaData.baseMaterial == null )
		{
			mIsRequest = true;
			mRequestId = id;
			for( int i = 0; i < gobjAnimList.Length; i++ )
			{
				if(gobjAnimList[i]==null)
					continue;
				gobjAnimList[i].SetActive(false);
			}
			return;
		}
		
  		if(gobjAnimList == null) return;
		
  		mId = id;
		for( int i = 0; i < gobjAnimList.Length; i++ )
		{
			if(gobjAnimList[i]==null)
				continue;
			gobjAnimList[i].SetActive(true);
		
			Script_SpriteStudio_Root ssRoot = gobjAnimList[i].GetComponentInChildren<Script_SpriteStudio_Root>();
			
            ssRoot.TableMaterial[0] = charaData.baseMaterial;
			mCharacterMaterial = charaData.baseMaterial;
			gobjAnimList[i].SetActive(false);
		}
		gobjAnimList[0].SetActive(true);	
		
		Utility.Log("InitCharacterBasicPre : " + id);
	}
	
	public bool IsLoadEnd()
	{
		// Loading counts as done only when no request is pending and Update has cleared mLoadCnt.
		return ( mIsRequest == false )&&( mLoadCnt == 0 );
	}

  	public GameObject ChangeSsAnim( eCharaStat id, bool isLoop = true) {
		// Returns null while Update hasn't finished the material swap.
		if(0 < mLoadCnt) return null;
		
		GameObject obj;
		
		GameObject core = gobjAnimList[ mBaseAnimOfs ];
		
		gobjAnimList[ mBaseAnimOfs ].SetActive(true);
		
		Script_SpriteStudio_Root ssRoot = gobjAnimList[ mBaseAnimOfs ].GetComponentInChildren<Script_SpriteStudio_Root>();
		
		int cnt = ssRoot.DataAnimation.CountGetAnimation();
		
		// For example, with 4 base animations, id 2 plays on the base object, id 4 plays animation
		// 0 of the attack object, and id 5 plays animation 0 of the special object.
		if(cnt > (int)id)
		{
	        // Passes 0 when looping and 1 otherwise.
	        ssRoot.AnimationPlay( (int)id, (isLoop) ? 0 : 1 );
			if(mAtkAnimId != -1) gobjAnimList[ mAtkAnimId ].SetActive(false);
			if(mSpAnimId != -1) gobjAnimList[ mSpAnimId ].SetActive(false);
			obj = core;
		}
		else
		{
			gobjAnimList[ mBaseAnimOfs ].SetActive(false);
			
			int ofs = mAtkAnimId;
			if(cnt != (int)id) ofs = mSpAnimId;
			gobjAnimList[ ofs ].SetActive(true);
			
			ssRoot = gobjAnimList[ ofs ].GetComponentInChildren<Script_SpriteStudio_Root>();
			ssRoot.AnimationPlay( 0, (isLoop) ? 0 : 1 );
			obj = gobjAnimList[ ofs ];
		}
		
		mActiveId = (int)id;
		// While a request is pending, everything is hidden and the id and loop flag are stored so
		// Update can replay them; the caller gets null.
		if( mIsRequest == true )
		{
			for( int i = 0; i < gobjAnimList.Length; i++ )
			{
				if(gobjAnimList[i]==null)
					continue;
				gobjAnimList[i].SetActive(false);
			}
			mActiveId = (int)id;
			mReqLoop = isLoop;
			return null;
		}
		return obj;
  	}
	
	/// <summary>
	/// Applies the same count comparison as ChangeSsAnim, but to mActiveId.
	/// </summary>
	private GameObject GetActiveObject()
	{
		Script_SpriteStudio_Root ssRoot = gobjAnimList[ mBaseAnimOfs ].GetComponentInChildren<Script_SpriteStudio_Root>( true );
		
		int cnt = ssRoot.DataAnimation.CountGetAnimation();
		
		if(cnt > mActiveId)
		{
			return gobjAnimList[ mBaseAnimOfs ];
		}
		else
		{
			if(cnt == mActiveId)
			{
				return gobjAnimList[ mAtkAnimId ];
			}
		}
		
		return gobjAnimList[ mSpAnimId ];
	}
	
	public void HideChara()
	{
		GameObject obj = GetActiveObject();
		Script_SpriteStudio_Root ssRoot = obj.GetComponentInChildren<Script_SpriteStudio_Root>();
		// Sets FlagHideForce on the root of the currently selected object.
		ssRoot.FlagHideForce = true;
	}
	
	public void ShowChara()
	{
		GameObject obj = GetActiveObject();
		Script_SpriteStudio_Root ssRoot = obj.GetComponentInChildren<Script_SpriteStudio_Root>();
		ssRoot.FlagHideForce = false;
	}
	
	public void StopAnim( int id )
	{
		ChangeSsAnim( (eCharaStat)id, false );
	}

	public void ChangeAnimation(string animStr)
	{
		// Plays a clip on the first legacy Animation component found under this object.
		Animation anim = gameObject.GetComponentInChildren<Animation>();
		anim.Play( animStr );
	}
	
	public Vector3 GetAnimTrans()
	{
		// Returns the local offset of Chara_Move under the active root, or zero if there is none.
		GameObject obj = GetActiveObject();

		//全ての子オブジェクトを再帰的に検索す
		GameObject ssRoot = obj.GetComponentInChildren<Script_SpriteStudio_Root>().gameObject;

		if(ssRoot==null) return Vector3.zero;
		
		Transform work = ssRoot.transform.Find("Chara_Move");
		if(work == null) return Vector3.zero;
		return work.localPosition;
	}
	
	public Material GetBaseMaterial()
	{
		return mCharacterMaterial;
	}
}
