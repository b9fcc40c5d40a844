using UnityEngine;

/// <summary>
/// Update and Start have no body.
/// </summary>
public class StateEffectController : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
