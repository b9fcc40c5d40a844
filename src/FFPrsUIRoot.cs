/*
 * Sets the sibling UIRoot's manualHeight to the screen's pixel height once, at Start.
 */
using UnityEngine;


public class FFPrsUIRoot : MonoBehaviour {
    void Start(){
        gameObject.GetComponent<UIRoot>().manualHeight = Screen.height;
    }
    
    void Update(){
    }
}
