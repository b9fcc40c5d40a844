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
		/// equipment: { hp, int }.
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
				int hp = mSet.Memoria.Hp;
				int inte = mSet.Memoria.Int;
				if (mSet.Item != null)
				{
					foreach (u_item item in mSet.Item)
					{
						if (item != null)
						{
							hp += item.Hp;
							inte += item.Int;
						}
					}
				}
				totalHp += Mathf.Max(hp, 1);
				totalInt += Mathf.Max(inte, 0);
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
