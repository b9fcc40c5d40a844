/*
 * On-screen direction pad. The Move handlers set a unit direction and a pressed flag, and Update
 * forwards that to ChocoboMap.MovePad every frame while pressed. BtnRelease clears the flag and
 * calls PadRelease, and it also runs on disable so a hidden pad stops moving.
 */
using UnityEngine;

public class ChocoboMapPad : MonoBehaviour
{
	public UIAnchor anchor;
	public GameObject parent;
	public GameObject search;

	int movX;
	int movY;

	bool is_press;
	// パッドの画像サイズ
	const int pad_sixe_x = 240;
	const int pad_sixe_y = 240;

	// Use this for initialization
	void Start()
	{
		is_press = false;
	}

	// Update is called once per frame
	void Update()
	{
		Move();
	}

	public void SetActive(bool active)
	{
		parent.SetActive(active);
	}

	public void SetActiveSearch(bool active)
	{
		search.SetActive(active);
	}

	void OnDisable()
	{
		BtnRelease();
		Utility.Log("ChocoboMapPad OnDisable");
	}

	public void SetPos(UIAnchor.Side side,float under_line)
	{
		anchor.side = side;

		parent.SetActive(true);

		// The pad sits 130 units in from its anchored side, mirrored for the right, and 130 above
		// under_line.
		float x_offset = 130.0f;
		if (anchor.side == UIAnchor.Side.Right)
		{
			x_offset = -x_offset;
		}
		parent.transform.localPosition = new Vector3(x_offset, under_line + 120 + 10, parent.transform.localPosition.z);

	}

	public void SetPadColliderActive(bool isActive)
	{
		BoxCollider[] collider_arr = parent.GetComponentsInChildren<BoxCollider>();
		if(collider_arr != null )
		{
			foreach(BoxCollider col in collider_arr)
			{
				col.enabled = isActive;
			}
		}
	}

	void Move()
	{
		if (is_press == false)
		{
			return;
		}

		ChocoboMap.GetInstance().MovePad(movX, movY);
	}

	void MoveR()
	{
		Utility.Log("MoveR");
		is_press = true;
		movX = 1;
		movY = 0;

		return;
	}

	void MoveL()
	{
		Utility.Log("MoveL");
		is_press = true;
		movX = -1;
		movY = 0;

		return;
	}

	void MoveU()
	{
		Utility.Log("MoveU");
		is_press = true;
		movX = 0;
		// Up is -1 on y and down is +1.
		movY = -1;

		return;
	}

	void MoveD()
	{
		Utility.Log("MoveD");
		is_press = true;
		movX = 0;
		movY = 1;
		return;
	}

	void BtnRelease()
	{
		is_press = false;
		ChocoboMap.GetInstance().PadRelease();
	}

	void Search()
	{
		ChocoboMap.GetInstance().Search();
	}
}
