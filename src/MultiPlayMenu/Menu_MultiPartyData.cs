/*
 * One row of the multiplayer party list, created and filled by Menu_MultiMatching. setData shows
 * either an empty slot with an entry message or a player's name, leader marker, members, party HP
 * and heal rate. setMessage switches the entry-message sprite, and ClickItem opens the party
 * detail window for the stored party.
 */
using UnityEngine;
using static MenuCommon;
using PffMultiPlay;

namespace MultiPlayMenu
{
	public class Menu_MultiPartyData : MonoBehaviour
	{
		// =========== メンバー変数 =========== //
		public GameObject goPartyData;

		public UISprite usPlayerNo;
		public UISprite usFlame;
		public UISprite usEntryMessage;

		public UILabel ulUserName;
		public UILabel ulPartyHP;
		public UILabel ulPrayRcvNum;
		public GameObject goLeaderParticle;

		public GameObject[] goCharaDataArray;
		public GameObject[] goSupportCharaDataArray;

		// パーティー番号
		private int PartyIndex;

		// 隊長キャラIndex
		private int LeaderIndex;

		// パーティデータ
		private PartyData partyData;

		// キャラ描画位置
		private readonly int CharaDataBaseX = -239;
		/// <summary>
		/// The leader marker's x is CharaDataBaseX + CharaDataOfsX × LeaderIndex; for example,
		/// leader 2 gives −239 + 240 = 1.
		/// </summary>
		private readonly int CharaDataOfsX = 120;

		// ========================================== //
		// Create情報をセット
		public void setData(int index, PartyData pDat)
		{
			partyData = pDat;
			PartyIndex = index;

			// The player-number and frame sprites are chosen by row index, for example index 1
			// gives "Menu_MultiPlayerNum_1".
			usPlayerNo.spriteName = string.Format("Menu_MultiPlayerNum_{0}", PartyIndex);

			if(pDat == null)
			{
				goPartyData.SetActive(false);
				usEntryMessage.gameObject.SetActive(true);

				// An empty row shows entry message 0.
				setMessage(0);

				// パーティのベースはemptyスプライトを表示
				usFlame.spriteName = "Menu_MultiPlayerFlame_empty";
			}
			else
			{
				goPartyData.SetActive(true);
				// −1 hides the entry message on a filled row.
				setMessage(-1);

				// 名前表示
				ulUserName.text = pDat.userName;

				// 隊長位置
				LeaderIndex = pDat.leaderIndex;
				goLeaderParticle.transform.localPosition = new Vector3(CharaDataBaseX + (CharaDataOfsX * LeaderIndex), 47, -20);

				// 通常パーティのベースはNo付きのスプライトを表示
				usFlame.spriteName = string.Format("Menu_MultiPlayerFlame_{0}", PartyIndex);

				// キャラ情報セット
				for(int i=0;i<4;++i)
				{
					// キャラ情報セット
					if(pDat.memoriaSet[i] != null)
					{
						// A null member hides its character object instead of filling it.
						goCharaDataArray[i].GetComponent<Mrnu_MultiCharaData>().setData(pDat.memoriaSet[i]);
					}
					else
					{
						goCharaDataArray[i].SetActive(false);
					}
				}
				// All five support slots are switched to their empty state.
				for(int i=0;i<5;++i)
				{
					// キャラ情報セット
					goSupportCharaDataArray[i].GetComponent<Menu_MultiSupportCharaData>().setData();
				}

				// パーティHP設定
				int[] hp = MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().multiplayPartyDetailWindow.GetPartyHP_Heal(pDat.memoriaSet);
				// GetPartyHP_Heal returns an array; hp[0] is shown as party HP, and hp[0] together
				// with hp[1] gives the heal rate.
				ulPartyHP.text = hp[0].ToString();

				// 回復力設定
				ulPrayRcvNum.text = BattleCommon.GetHealRate(hp[0], hp[1], 1.0f).ToString();
			}
		}

		// ========================================== //
		public void setMessage(int playerID, int stat)
		{
			// Rows with no party, or with another player's party, ignore the call.
			if(partyData != null && playerID == partyData.playerID)
			{
				setMessage(stat);
			}
		}

		// ========================================== //
		public void setMessage(int stat)
		{
			// −1 hides the message; any other value picks the sprite with that number.
			if(stat == -1)
			{
				this.usEntryMessage.gameObject.SetActive(false);
			} 
			else 
			{
				this.usEntryMessage.gameObject.SetActive(true);
				this.usEntryMessage.spriteName = string.Format("Menu_MultiEntryMessage_{0}", stat);
			}
		}

		// ========================================== //
		private void ClickItem()
		{
			SoundDrv.PlaySe("se1001");

			// Opens the party detail window with this row's user name, members and leader index.
			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().multiplayPartyDetailWindow.Initialize(partyData.userName, partyData.memoriaSet, LeaderIndex);
		}
	}
}
