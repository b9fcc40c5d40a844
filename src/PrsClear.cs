/*
 * Moves itself to z -30 and hides in Awake, and SetActive keeps mIsActive matching the object's
 * active flag.
 */
using UnityEngine;

public class PrsClear : MonoBehaviour
{
	bool mIsActive;


	void Awake()
	{
		transform.localPosition = new Vector3( 0, 0, -30 );
		SetActive( false );
	}


	void Start()
	{
		mIsActive = gameObject.activeSelf;
	}


	public void SetActive( bool active )
	{
		gameObject.SetActive( active );
		mIsActive = active;
	}


	public bool IsActive()
	{
		return ( mIsActive );
	}
}
