using System.Collections.Generic;
using UnityEngine;

namespace MultiPlayMenu
{
	/// <summary>
	/// Window showing another co-op player's party; also totals a party's HP and INT for the rows.
	/// </summary>
	public class Menu_MultiPartyDetailWindow : MonoBehaviour
	{
		public UILabel ulUserName;
		public GameObject[] goCharaDataArray;

		/// <summary>
		/// Total HP (each member at least 1) and total INT of the party's memoria with their
		/// equipment, counted as the party screen counts them (Menu_PartyScript's
		/// setPartyOrganizeRootMenu): { hp, int }.
		/// </summary>
		public int[] GetPartyHP_Heal(List<MenuCommon.MemoriaSet> memoriaSet)
		{
			int totalHp = 0;
			int totalInt = 0;
			foreach (MenuCommon.MemoriaSet mSet in memoriaSet)
			{
				if (mSet == null || mSet.Memoria == null)
				{
					continue;
				}
				u_character chara = mSet.Memoria;
				m_unit_character mChara = chara.getUnitData();
				bool isChanged;
				m_unit_job_skill jobSkill = chara.getUnitJobSkill(mSet.Item, out isChanged);
				float equipHp = 0.0f;
				float equipInt = 0.0f;
				foreach (u_item item in mSet.Item ?? new List<u_item>())
				{
					if (item == null)
					{
						continue;
					}
					if (item.Kind == 0)
					{
						// A weapon: at the memoria's ratio, half unless it is the memoria's own kind.
						m_unit_weapon weapon = (m_unit_weapon)item.getEquipData();
						float ratio = chara.getWeaponStatusRatio(weapon.Kind) / (mChara.isStringItem(item) ? 1 : 2);
						equipHp += Mathf.FloorToInt(item.Hp * ratio);
						equipInt += Mathf.FloorToInt(item.Int * ratio);
						m_unit_weapon.m_unit_weapon_js weaponJs = jobSkill != null ? weapon.getJsStatusFromSkillID(jobSkill.Id) : null;
						if (weaponJs != null)
						{
							equipHp += weaponJs.Hp;
							equipInt += weaponJs.Int;
						}
						continue;
					}
					// An ability counts for the memoria's job skill only, and not as a leader's.
					m_unit_ability ability = (m_unit_ability)item.getEquipData();
					if (ability.LeaderStatus || !ability.isJobSkillAccessoryEnable(chara.getUnitBaseJobSkillID()))
					{
						continue;
					}
					MenuCommon.UnitQuestBonus bonus = MenuCommon.GetUnitQuestBonus(-1, 2, ability.Id, -1);
					equipHp += Mathf.FloorToInt(ability.Hp * bonus.hp) + (item.isGearEquip() ? Mathf.FloorToInt(item.Hp * bonus.hp) : 0) + chara.Hp * (ability.HpRate / 100.0f);
					equipInt += Mathf.FloorToInt(ability.Int * bonus.inte) + (item.isGearEquip() ? Mathf.FloorToInt(item.Int * bonus.inte) : 0) + chara.Int * (ability.IntRate / 100.0f);
				}
				int hp = chara.Hp + chara.getStatus(u_character.Status.HP, u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION);
				int inte = chara.Int + chara.getStatus(u_character.Status.INT, u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION);
				totalHp += Mathf.Max(Mathf.FloorToInt(hp + equipHp), 1);
				totalInt += Mathf.Max(Mathf.FloorToInt(inte + equipInt), 0);
			}
			return new int[] { totalHp, totalInt };
		}

		/// <summary>
		/// Opens the window on a player's name and party.
		/// </summary>
		public void Initialize(string userName, List<MenuCommon.MemoriaSet> memoriaSet, int leaderIndex)
		{
			gameObject.SetActive(true);
			ulUserName.text = userName;
			for (int i = 0; goCharaDataArray != null && i < goCharaDataArray.Length && i < memoriaSet.Count; ++i)
			{
				goCharaDataArray[i].GetComponent<Mrnu_MultiCharaData>().setData(memoriaSet[i]);
			}
		}
	}
}
