/*
 * Requests the login bonus with no post data and turns the reported prize into a label and login
 * count for the daily bonus menu. The same reply refreshes the cached currencies, the character
 * data and any welcome item. The success handler destroys the object after every reply it
 * receives, including one that carries an errorCode. On failure the object stays alive behind a
 * dialog whose retry sends the request again.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class Login_getLoginBonus : API_ActionBase
{
		private API_Access apiAccessor = null;
		private Dictionary<string,object> postData;
		public void startGetLoginBonus ()
		{
				apiAccessor = this.gameObject.AddComponent<API_Access> ();
				// The label and count are cleared before the request, so a reply with an
				// errorCode, or a failure, leaves the menu empty rather than showing an earlier
				// bonus.
				Menu_DailyBonusScript.LabelText = string.Empty;
				Menu_DailyBonusScript.LoginNum = 0;
				apiAccessor.StartAccess (
			DefineURL.LOGINBONUS_GET,
			null,
			this.setSccess,
			this.setFailure,
			isStartIndicator : false,
			isEnableAlwaysPush : false
		);
		}
	
		private void setSccess (Dictionary<string,object> ret_data)
		{
				if (!ret_data.ContainsKey ("errorCode")) {
						Dictionary<string, object> resData = (Dictionary<string,object>)ret_data ["returnDat"];
						Dictionary<string, object> item = (Dictionary<string,object>)resData ["prize"];
						int loginNum = this.ConvertObjectToInt (resData ["login_num"]);
						int objKind = this.ConvertObjectToInt (item ["obj_kind"]);
						int objId = this.ConvertObjectToInt (item ["obj_id"]);
						string objAmount = this.ConvertObjectToInt (item ["obj_amount"]).ToString ();
						string labelText = string.Empty;
						// The label depends on the prize kind. For example, a gil prize with
						// obj_amount 500 gives "500ギル". A kind that is not listed leaves the label
						// empty, but the currency updates below still run.
						switch ((Define.eItemType)objKind) {
						case Define.eItemType.plate:
								//	プレート
								m_unit_character objPlateCharacterData = MasterData.UnitCharacterData [objId];
								labelText = objPlateCharacterData.Name;
								break;
						case Define.eItemType.weapon:
								m_unit_weapon objWeaponData = MasterData.UnitWeaponData [objId];
								labelText = objWeaponData.Name + objAmount + "個";
								break;
			
						case Define.eItemType.ability:
								m_unit_ability objAbilityData = MasterData.UnitAbilityData [objId];
								labelText = objAbilityData.Name + objAmount + "個";
								break;
						case Define.eItemType.element:
								labelText = Define.ElemtntStr [objId] + "元素" + objAmount + "個";
								break;
						case Define.eItemType.gil:
								labelText = objAmount + "ギル";
								break;
						case Define.eItemType.gem:
								labelText = "ジェム" + objAmount + "個";
								break;
						case Define.eItemType.material:
								m_unit_material objMaterialData = MasterData.UnitMaterialData [objId];
								labelText = objMaterialData.Name + objAmount + "個";
								break;
						case Define.eItemType.unitExtension:
								labelText = "メモリア枠" + objAmount + "枠";
								break;
						case Define.eItemType.itemExtension:
								labelText = "アイテム枠" + objAmount + "枠";
								break;
						case Define.eItemType.mogPoint:
								labelText = "モーグリポイント" + objAmount + "ポイント";
								break;
						case Define.eItemType.mogGoldTicket:
								labelText = "ゴールドモグチケット" + objAmount + "枚";
								break;
						case Define.eItemType.mogSilverTicket:
								labelText = "シルバーモグチケット" + objAmount + "枚";
								break;
						}
						Menu_DailyBonusScript.LabelText = labelText;
						Menu_DailyBonusScript.LoginNum = loginNum;
						MenuCommon.UserPoint.Gil = System.Convert.ToInt32 (ret_data ["gil"]);
						string[] element = (string[])ret_data ["element"];
						// The reply's element array must hold at least six strings, one for each
						// element slot, and each is converted to an int.
						for (int i = 0; i < 6; i++) {
								MenuCommon.UserPoint.Element [i] = System.Convert.ToInt32 (element [i]);
						}
						MenuCommon.UserPoint.Gem = System.Convert.ToInt32 (ret_data ["gem"]);
						// This flag is raised before the mog values are stored, so it is set by
						// the time the remaining currency fields are written.
						MainMenuScript.MenuUINumUpdate = true;
						MenuCommon.UserPoint.MogPoint = System.Convert.ToInt32 (ret_data ["mog_point"]);
						MenuCommon.UserPoint.MogGoldTicket = System.Convert.ToInt32 (ret_data ["gold_ticket"]);
						MenuCommon.UserPoint.MogSilverTicket = System.Convert.ToInt32 (ret_data ["silver_ticket"]);
						MainMenuScript.updateMogSecretPoint (MenuCommon.UserPoint.MogPoint);
						if (ret_data.ContainsKey ("char_data")) {
								//	キャラクターデータをローカルに保存
								Utility.Log (ret_data ["char_data"].GetType ());
								Dictionary<string, object> arrayData = (Dictionary<string, object>)ret_data ["char_data"];
								MenuCommon.getCharacterForLocal (arrayData);
						}
						if (ret_data.ContainsKey ("item_data")) {
								//	ウェルカムアイテムの場合、u_itemに格納処理を行う。
								Utility.Log (ret_data ["item_data"].GetType ());
								Dictionary<string, object> itemData = (Dictionary<string, object>)ret_data ["item_data"];
			
								// The welcome item is stored with the prize's kind, this iid, a
								// count of 1 and the item_data id as a string.
								int itemIid = System.Convert.ToInt32 (itemData ["iid"]);					

								ItemCommon.AddItemDefault ((Define.eItemType)objKind, itemIid, 1, System.Convert.ToString (itemData ["id"]), string.Empty, 0);

						}
				}
		cleanup ();
	}

		/// <summary>
		/// Parses the value's string form as an integer. When that fails, it falls back to a float
		/// and truncates toward zero, so "3.0" gives 3 and "-2.7" gives -2. A value that neither
		/// parse accepts throws from the fallback.
		/// </summary>
		private int ConvertObjectToInt (object obj)
		{
				int result;
				try {
						result = int.Parse (obj.ToString ());
				} catch {
						float tmp = float.Parse (obj.ToString ());
						result = (int)tmp;
				}
				return result;
		}

		private void setFailure (Dictionary<string,object> ret_data)
		{
				// The "retry" name passed along with this object matches the retry method below,
				// which hides the window and asks again.
				Utility.dispUtilityWindow (
			MenuCommon.WindowType.OK,
			MenuCommon.WindowTextDataDict [48],
			Vector2.zero,
			this.gameObject,
			"retry",
			"リトライ",
			null,
			null,
			"いいえ"
				);
		}

		private void cleanup ()
		{
				Destroy (this.gameObject);
		}
	
		/// <summary>
		/// Each retry calls startGetLoginBonus again, which adds a further API_Access component to
		/// this object.
		/// </summary>
		private void retry ()
		{
				Utility.HideUtilityWindow ();
				this.startGetLoginBonus ();
		}
}
