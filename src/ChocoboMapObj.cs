/*
 * Holds the body, effect and behind-effect child objects of one map object.
 */
using UnityEngine;

public class ChocoboMapObj : MonoBehaviour
{
	public GameObject goMapObjBody;
	public GameObject goMapObjEffect;
	public GameObject goMapObjEffectBehind;
}
