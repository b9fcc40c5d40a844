/*
 * Drives the effect objects that are children of this GameObject, each of which carries an
 * AttackEffect. Initialize must run first: it caches the children, adds an AttackEffect where one
 * is missing, activates each child and initializes it with the player and gobjChara. Set offers an
 * effect name to the children in order and plays it on the first one that accepts it, applying the
 * stored materials and a skill state chosen from the skill id. JoinSkill loads a prefab for a
 * skill from Resources and parents an inactive copy under a given object. Most other methods
 * forward a single call to every cached child.
 */
using UnityEngine;

public class JobSkillController : MonoBehaviour {

	public GameObject gobjChara;
	/// <summary>
	/// Filled by Initialize; mChildNum records the child count at that moment, and the loops below
	/// read only that many entries.
	/// </summary>
	private GameObject[] gobjChild;
	private int mChildNum;
	Material mParentCharaMaterial;
	Material mWeaponMaterial;
	Material mEffectMaterial;

	/// <summary>
	/// Set passes charaLock for the skills it lists, none for all other skills and premium for id
	/// 101.
	/// </summary>
	public enum eSkillState {
		none,
		charaLock,
		premium,
		max,
	}

	public void Initialize(GameObject player, Material mat , Material weaponMat = null , Material effectMat = null)
	{
		mChildNum = gameObject.transform.childCount;
		mParentCharaMaterial = mat;
		mWeaponMaterial = weaponMat;
		mEffectMaterial = effectMat;
		gobjChild = new GameObject[mChildNum];

		for(int i = 0; i < mChildNum; i++){
			gobjChild[i] = gameObject.transform.GetChild(i).gameObject;
			
			AttackEffect c = gobjChild[i].GetComponent<AttackEffect>();
			if( c == null ){
				gobjChild[i].AddComponent<AttackEffect>();
			}
			
			// The child is activated before its AttackEffect is initialized, and the IsInitialize
			// check keeps a repeated Initialize call from initializing the same child twice.
			gobjChild[i].SetActive(true);
			
			if( !gobjChild[i].GetComponent<AttackEffect>().IsInitialize() ){
				gobjChild[i].GetComponent<AttackEffect>().Initialize(player, gobjChara);				
			}

		}
	}

	/// <summary>
	/// Only non-null arguments replace the stored materials, so passing null keeps the previous
	/// material; this method cannot clear one.
	/// </summary>
	public void SetMaterial(Material charaMat, Material weaponMaterial = null , Material weaponEffect = null){
		if( charaMat != null ){
			mParentCharaMaterial = charaMat;
		}
		if( weaponMaterial != null ){
			mWeaponMaterial = weaponMaterial;
		}
		if( weaponEffect != null ){
			mEffectMaterial = weaponEffect;
		}
	}

    /// <summary>
    /// Returns at the first child whose AttackEffect.Set accepts the name, and later children are
    /// not tried. With three children where child 1 accepts, child 0 has already had its materials
    /// set, and child 2 is untouched.
    /// </summary>
    public bool Set(int sId, string str, Vector3 targetTrans, Vector3 transOfs, bool isExSet = false , bool isAnimTrans = false , bool mat = false)
	{
		for(int i = 0; i < mChildNum; i++){
			if( mat ){
				gobjChild[i].GetComponent<AttackEffect>().SetMaterial(mParentCharaMaterial , mWeaponMaterial , mEffectMaterial);
			}
			else
			{
				// With mat false the child's materials are cleared by passing nulls.
				gobjChild[i].GetComponent<AttackEffect>().SetMaterial(null , null , null);
			}

			bool bRet = gobjChild[i].GetComponent<AttackEffect>().Set(str , targetTrans, transOfs , isAnimTrans, false, false);
			if( bRet )
			{
				gobjChild[i].GetComponent<AttackEffect>().ResetFellow();

				switch( (Define.eSkill)sId )
				{
				case Define.eSkill.s010_Berserk:
				case Define.eSkill.s012_AlterEgo:
				case Define.eSkill.s015_Charge:
				case Define.eSkill.s024_Sing:
				case Define.eSkill.s026_Arithmetic:
				case Define.eSkill.s001_OverPower:
				case Define.eSkill.s036_WarCry:
				case Define.eSkill.s055_WaveShock:
					gobjChild[i].GetComponent<AttackEffect>().SetSkillState( eSkillState.charaLock , isExSet);
					break;
				default:
					gobjChild[i].GetComponent<AttackEffect>().SetSkillState( eSkillState.none , isExSet);
					break;
				}

				Debug.Log(i + " " + gobjChild[i].transform);
				
				// This runs after the switch, so for id 101 the premium state replaces whatever
				// state the switch set, and isExSet is ignored.
				if( sId == 101 ){
					// LIBRATED_PREMIUM
					gobjChild[i].GetComponent<AttackEffect>().SetSkillState( eSkillState.premium, false );
				}
				
				return true;
			}

		}
		// Reached when no child accepts the name, including when there are no children.
		Utility.Log("Error Effect:"+str+" none");
		return false;
	}

    public void SetFellow(string str, GameObject target = null)
    {
        for (int i = 0; i < mChildNum; i++)
        {
            gobjChild[i].GetComponent<AttackEffect>().SetFellow(str, target);
        }
    }

    public void SetAnimEnd(bool isParentHide = true)
    {
        for (int i = 0; i < mChildNum; i++)
        {
            gobjChild[i].GetComponent<AttackEffect>().SetAnimEnd(isParentHide);
        }
    }

    public void SetAnimEnd(string name)
    {
        for (int i = 0; i < mChildNum; i++)
        {
            gobjChild[i].GetComponent<AttackEffect>().SetAnimEnd( name );
        }
    }

    public void SetLoopAnimEnd()
    {
        for (int i = 0; i < mChildNum; i++)
        {
            gobjChild[i].GetComponent<AttackEffect>().SetLooppAnimEnd();
        }
    }

	/// <summary>
	/// Ids of zero or below are ignored. Ids without a special case map to a zero-padded
	/// three-digit prefab name, e.g. id 7 gives "Command_007".
	/// </summary>
	public void JoinSkill( Define.eSkill id , GameObject parentObj , int charaId , int opt = -1 )
	{
		if( (int)id <= 0 ){
			return;
		}
		
		int nId = (int)id;

        GameObject obj = null;
        if ( id == Define.eSkill.s006_Holy )
        {
            obj = Resources.Load("AbilityPrefab/Ability_014") as GameObject;
        }
        else if (id == Define.eSkill.s008_Flare)
        {
            obj = Resources.Load("AbilityPrefab/Ability_013") as GameObject;
        }
        else if (id == Define.eSkill.s021_Bahamut)
        {
            obj = Resources.Load("AbilityPrefab/Summon_003") as GameObject;
        }
        else if (id == Define.eSkill.s052_NeoBahamut)
        {
            obj = Resources.Load("AbilityPrefab/Summon_056") as GameObject;
        }
        else if (id == Define.eSkill.s014_Disturbance)
        {
            // The prefab name depends on the weapon type of character charaId, padded to two
            // digits; for example, weapon type 3 gives "Command_014_w03".
            int weaponId = GetDisturbanceId(charaId);
            obj = Resources.Load("AbilityPrefab/Command_014_w" + weaponId.ToString("00")) as GameObject;
        }
        else if (id == Define.eSkill.s039_ShadowAlterEgo)
        {
            int weaponId = GetDisturbanceId(charaId);
            obj = Resources.Load("AbilityPrefab/Command_039_w" + weaponId.ToString("00")) as GameObject;
        }
        else if (id == Define.eSkill.s044_Comet )
        {
            // Values 1 to 3 select a specific variant; any other value, including the default -1,
            // loads Ability_190.
            if (opt == 1)
            {
                obj = Resources.Load("AbilityPrefab/Ability_158") as GameObject;
            }
            else if (opt == 2)
            {
                obj = Resources.Load("AbilityPrefab/Ability_159") as GameObject;
            }
            else if (opt == 3)
            {
                obj = Resources.Load("AbilityPrefab/Ability_160") as GameObject;
            }
            else
            {
                obj = Resources.Load("AbilityPrefab/Ability_190") as GameObject;
            }
        }
        else if (id == Define.eSkill.s047_ElementalBurst)
        {
            obj = Resources.Load("AbilityPrefab/Ability_177") as GameObject;
        }
        else if(id == Define.eSkill.s999_ChocoboDisturbance)
        {
            // Three fixed variants are instantiated, and the method returns here, so this case
            // never reaches the shared null check and setup below.
            obj = Resources.Load("AbilityPrefab/Command_014_w18") as GameObject;
			GameObject gobj = Instantiate(obj) as GameObject;
			gobj.transform.parent = parentObj.transform;
			gobj.transform.localScale = Vector3.one;
			gobj.transform.localPosition = Vector3.zero;
			gobj.SetActive(false);

            obj = Resources.Load("AbilityPrefab/Command_014_w20") as GameObject;
			gobj = Instantiate(obj) as GameObject;
			gobj.transform.parent = parentObj.transform;
			gobj.transform.localScale = Vector3.one;
			gobj.transform.localPosition = Vector3.zero;
			gobj.SetActive(false);

            obj = Resources.Load("AbilityPrefab/Command_014_w22") as GameObject;
			gobj = Instantiate(obj) as GameObject;
			gobj.transform.parent = parentObj.transform;
			gobj.transform.localScale = Vector3.one;
			gobj.transform.localPosition = Vector3.zero;
			gobj.SetActive(false);
			return;
        }
        else
        { 
            obj = Resources.Load("AbilityPrefab/Command_" + nId.ToString("000")) as GameObject;
        }
        
        if( obj == null ){
			return;
		}

		// The copy is placed at parentObj's local origin with unit scale and left inactive.
		GameObject gobj1 = Instantiate(obj) as GameObject;

		gobj1.transform.parent = parentObj.transform;
		gobj1.transform.localScale = Vector3.one;
		gobj1.transform.localPosition = Vector3.zero;

		gobj1.SetActive(false);
	}

    /// <summary>
    /// Checks only activeSelf of the cached children, so the active state of their parents does not
    /// affect the result.
    /// </summary>
    public bool IsPlaying()
    {
        for (int i = 0; i < mChildNum; i++)
        {
            if (gobjChild[i].activeSelf) return true;
        }
        return false;
    }

    /// <summary>
    /// Indexes GameResData.player by character id and returns that character's weaponType.
    /// </summary>
    public int GetDisturbanceId(int id)
    {
        return GameResData.player[id].weaponType;
    }

	public void ResetPosition()
	{
		for(int i = 0; i < mChildNum; i++){
			gobjChild[i].GetComponent<AttackEffect>().ResetPosition();
		}
	}

	public void ChangeMonsterMaterial(Material mat){
		// Walks the current transform children rather than the cache, so children added after
		// Initialize are included, and each child needs an AttackEffect for the call to succeed.
		foreach(Transform g in gameObject.transform) {
			g.gameObject.GetComponent<AttackEffect>().ChangeMonsterMaterial(mat);
		}
	}

	public void ResetTargetList()
	{
		foreach(Transform g in gameObject.transform) {
			g.gameObject.GetComponent<AttackEffect>().ResetTargetlist();
		}
	}
}
