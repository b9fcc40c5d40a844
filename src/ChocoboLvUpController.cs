using UnityEngine;

/// <summary>
/// Level-up display after a battle on the map: Initialize (and each SetBaseData) remembers the
/// party's levels; SetBaseData shows the members whose level rose since, for showTime seconds.
/// IsActiveUpdate is true while it shows.
/// </summary>
public class ChocoboLvUpController : MonoBehaviour
{
	public GameObject[] lvUpMark = new GameObject[5];
	public float showTime = 1.5f;

	private int[] baseLv = new int[5];
	private float restTime;

	public void Initialize()
	{
		recordLv();
		InitEffect();
	}

	public void SetBaseData()
	{
		bool isLvUp = false;
		for (int i = 0; i < 5; i++)
		{
			int lv = getLv(i);
			bool up = lv > baseLv[i] && baseLv[i] > 0;
			if (lvUpMark[i] != null)
			{
				lvUpMark[i].SetActive(up);
			}
			isLvUp |= up;
		}
		recordLv();
		restTime = isLvUp ? showTime : 0.0f;
	}

	public bool IsActiveUpdate()
	{
		return restTime > 0.0f;
	}

	public void InitEffect()
	{
		restTime = 0.0f;
		foreach (GameObject mark in lvUpMark)
		{
			if (mark != null)
			{
				mark.SetActive(false);
			}
		}
	}

	void Update()
	{
		if (restTime > 0.0f)
		{
			restTime -= Time.deltaTime;
			if (restTime <= 0.0f)
			{
				InitEffect();
			}
		}
	}

	private void recordLv()
	{
		for (int i = 0; i < 5; i++)
		{
			baseLv[i] = getLv(i);
		}
	}

	private static int getLv(int index)
	{
		u_chocobo_party_member member = ChocoboCommon.PartyData[index];
		return member != null && member.Memoria != null ? member.Memoria.Lv : 0;
	}
}
