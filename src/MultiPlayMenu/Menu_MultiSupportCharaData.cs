/*
 * A support character slot whose only setup hides the character sprite and shows the empty marker.
 */
using UnityEngine;

namespace MultiPlayMenu
{
	public class Menu_MultiSupportCharaData : MonoBehaviour
	{
		// =========== メンバ変数 =========== //
		public GameObject goEmptyPoint;
		public UISprite usChara;

		// ========================================== //
		// Create情報をセット
		public void setData()
		{
			this.usChara.gameObject.SetActive(false);
			this.goEmptyPoint.SetActive(true);
		}
	}
}
