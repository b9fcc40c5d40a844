/*
 * Multiplayer body menu: Awake names the object and publishes it through GobjMyself, and
 * MatchingStart sets the quest header, loads the Multi_Matching prefab and passes it this menu's
 * API access and the matching data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MultiPlayMenu
{
	public class MatchingDataSet {
		public int quest_id;
		/// <summary>
		/// Defaults to two players when the sender leaves it unset.
		/// </summary>
		public int player_max = 2;
	}

	public class Menu_Multi : BodyMenuBase {
		private static GameObject gobjMyself;
		public Menu_Root menuRoot;

		public API_Access apiAcs;

		public static Dictionary<string, int>	dicHate;

		#region property

		public static GameObject GobjMyself {
			get {
				return gobjMyself;
			}
		}

		#endregion


		public override GameObject Initialize() {
			return this.gameObject;
		}


		#region generator

		void Awake()
		{
			// The body scene's root object carries the scene's name.
			gameObject.name = "Menu_Multi";
			gobjMyself = this.gameObject;
			Utility.Log("Menu_Multi Awake");
		}

		
		void Start(){
			Utility.Log("Menu_Multi Start");
		}

		void Update () {
		}
		#endregion

#region function
		/// <summary>
		/// マッチング開始処理を行うメソッドです。
		/// </summary>
		/// <param name="data">Matching data.</param>
		void MatchingStart(object data){
			// The cast throws InvalidCastException if data is not a MatchingDataSet, and quest_id
			// must be a key in MasterData.QuestSData.
			MatchingDataSet mDatSet = (MatchingDataSet)data;
			MainMenuScript.changeCategory(MenuCommon.MenuType.Quest);
			MainMenuScript.setUI (MenuCommon.UI.Categorie, MenuCommon.UI2.None);
			MainMenuScript.setSubCategoryName (MasterData.QuestSData [mDatSet.quest_id].QTitle);
			MainMenuScript.dispFooterInputMask ();
			menuRoot.setActive(menuRoot.gameObject, true);
			Utility.Log ("Menu_Multi Matching Start");
			// The prefab is loaded before getPrefab so both lookups find it.
			menuRoot.loadPrefab ("Multi_Matching");
			menuRoot.getPrefab("Multi_Matching").GetComponent<Menu_MultiMatching>().apiAccess = this.apiAcs;
			menuRoot.getPrefab("Multi_Matching").GetComponent<Menu_MultiMatching>().mDatSet = mDatSet;
		}
		#endregion
	}
}
