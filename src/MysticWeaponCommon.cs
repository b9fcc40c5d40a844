/*
 * Static helpers for mystic weapon additions: IsSet checks whether a member's main weapon carries
 * a given addition type, and IsHit rolls a percentage chance.
 */
using UnityEngine;
using MysticAdditionalData = GameResData.MysticAdditionData;

public class MysticWeaponCommon : MonoBehaviour
{
	public static bool IsSet(int charaId,m_mystic_additional.AdditionalType type)
	{
		if(GameResData.player[charaId].equipMainWeapon.mysticAddition.Count==0)
		{
			return false;
		}
		foreach(MysticAdditionalData mystic in GameResData.player[charaId].equipMainWeapon.mysticAddition)
		{
			if(mystic.type==type)
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsHit(int rate)
	{
		// The integer Range excludes 100, giving 0 to 99, so rate 30 hits 30% of the time, 0 never
		// and 100 always.
		int random = Random.Range(0,100);

		return random<rate;
	}
}
