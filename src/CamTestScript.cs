/*
 * Marks its GameObject DontDestroyOnLoad on Awake, so it survives scene loads.
 */
using System;
using UnityEngine;


public class CamTestScript : MonoBehaviour
{
	
	void Awake () {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }
}
