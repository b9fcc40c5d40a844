/*
 * On its first Awake, loads the NCMBManager_rel and NCMBEventListener prefabs from Resources,
 * instantiates them and renames them. The static flag makes later instances skip this, so each
 * prefab is created once per run.
 */
using UnityEngine;

public class NCMBInit : MonoBehaviour {
	private static bool check = false;
	private static AndroidJavaClass jc;
	private static AndroidJavaObject jo;
	private static AndroidJavaClass sdata;
	private static bool NCMBInitAwake = false;

	public static bool Check {
		get {
			return check;
		}
	}

	void Awake () {
		if (NCMBInitAwake){
			return;
		}
		
		
		GameObject source = Resources.Load ("Prefab/NCMBManager_rel") as GameObject;
		GameObject goAry = Instantiate( source ) as GameObject;
		goAry.name = "NCMBManager";
		
		source = Resources.Load ("Prefab/NCMBEventListener") as GameObject;
		goAry = Instantiate( source ) as GameObject;
		goAry.name = "NCMBEventListener";

		Utility.Log ("NCMBInit");
		NCMBInitAwake = true;
	}
	

	void Update () {
	}
}
