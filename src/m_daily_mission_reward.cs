/*
 * Builds a reward from a key-value dictionary: Gil and eP from single keys, six element amounts
 * and numbered items. The parameterless constructor leaves Element and Item null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class m_daily_mission_reward {
	public m_daily_mission_reward() : base () {
	}
	public m_daily_mission_reward(Dictionary<string, object> data){
		Element = new List<int> ();
		Item = new List<MenuCommon.ItemData> ();
		int i = 0;
		Gil = Convert.ToInt32 (data ["gil"]);
		// Always reads exactly ele0 to ele5; a missing key throws KeyNotFoundException.
		for (i = 0; i < 6; i++) {
			Element.Add (Convert.ToInt32 (data [string.Format ("ele{0}", i)]));
		}
		eP = Convert.ToInt32 (data ["ep"]);
		// Stops at the first index with no itemN_type key; types of zero or below are skipped
		// without ending the scan, e.g. item0 type 0 and item1 type 3 yield one item.
		for (i = 0; data.ContainsKey(string.Format("item{0}_type", i)); i++) {
			int type = Convert.ToInt32 (data [string.Format ("item{0}_type", i)]);
			if(type > 0){
				Item.Add (new MenuCommon.ItemData ((Define.eItemType)type , Convert.ToInt32 (data [string.Format ("item{0}_id", i)]) , Convert.ToInt32 (data [string.Format ("item{0}_amount", i)])));
			}
		}
	}
	public int Gil {get; set;}
	public List<int> Element {get; set;}
	public int eP {get; set;}
	public List<MenuCommon.ItemData> Item {get; set;}
}
