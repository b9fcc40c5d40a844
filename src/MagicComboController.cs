/*
 * Maps an element index to a magic combo ability id and drives the AttackEffectController on the
 * same GameObject to join, initialize and play that ability's effect.
 */
using UnityEngine;

public class MagicComboController : MonoBehaviour
{
	/// <summary>
	/// Indexed by elementId, so valid indices are 0 to 7; the id also names the effect, so index 3
	/// gives 20 and the name Ability_Mc_020.
	/// </summary>
	private int[] magicComboIdTbl = {
		    1,
		    7,
		    4,
		    20,
		    17,
		    99,
		    10,
		    90,
	};
	
	public void Set(int elementId)
	{
		string setEffectName = "Ability_Mc_" + magicComboIdTbl[elementId].ToString("000");
		// Returns early when the effect is already enabled, so repeat calls do not join the combo
		// twice.
		if(gameObject.GetComponent<AttackEffectController>().IsEnableAbility(setEffectName))
		{
			return;
		}
		
		// コンボ参加
		gameObject.GetComponent<AttackEffectController>().JoinAbility(magicComboIdTbl[elementId],
		                                                              Define.eAbilityType.magicCombo,
		                                                              gameObject);
	}
	
	public void ChildInitialize(GameObject player)
	{
		// 初期化トリガ
		gameObject.GetComponent<AttackEffectController>().Initialize(player);
	}
	
	public void PlayAbility(GameObject gobjChara,
	                 		int elementId)
	{
		string effectName = "Ability_Mc_" + magicComboIdTbl[elementId].ToString("000");
		gameObject.GetComponent<AttackEffectController>().SetCharacter(gobjChara);
		gameObject.GetComponent<AttackEffectController>().SetParent(effectName, null, false);
	}

	public bool IsPlaying()
	{
		return gameObject.GetComponent<AttackEffectController>().IsPlaying();
	}
}
