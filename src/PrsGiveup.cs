/*
 * Awake moves it to z -30 and hides it. SetActive tracks isActive and also starts the child sprite
 * animation.
 */
using UnityEngine;

public class PrsGiveup : MonoBehaviour
{
	bool isActive;


	// Use this for initialization
	void Awake()
	{
		transform.localPosition = new Vector3( 0, 0, -30 );
		gameObject.SetActive( false );
	}


	void Start()
	{
		isActive = gameObject.activeSelf;
	}


	public void SetActive( bool active )
	{
		isActive = active;
		gameObject.SetActive( active );

		gameObject.GetComponentInChildren<Script_SpriteStudio_Root>().AnimationPlay( -1, 1 );
	}


	public bool IsActive()
	{
		return ( isActive );
	}
}
