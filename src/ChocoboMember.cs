/*
 * Fills one party row with the character's icon, level, name, remaining experience and a progress
 * gauge. A null character hides the row instead.
 */
using UnityEngine;

public class ChocoboMember : MonoBehaviour {
	public UISprite Memoria;
	public UISprite memoriaBack;
	public UILabel Lv;
	public UILabel Name;
	public UILabel RestExp;
	public SimpleGauge ExpGauge;

	public void Initialize (u_character data) {
		if (data != null) {
			m_unit_character user = data.getUnitData ();
			m_unit_character c_user = data.getChocoboUnitData (0);
			this.Memoria.atlas = AssetLoader.GetCharaAtlas();
			this.Memoria.spriteName = MenuCommon.GetIconSprName(1, user.Id);
			this.memoriaBack.atlas = AssetLoader.GetCharaAtlas();
			this.memoriaBack.spriteName = MenuCommon.GetIconSprName(1, user.Id);

			this.Lv.text = data.Lv.ToString ();
			this.Name.text = data.getName ();

			// 経験値ゲージ設定
			bool isLimitLv = data.isLimitLv();
			// The gauge shows (need - rest) / need. For example, need 200 and rest 50 gives 150 /
			// 200 = 0.75.
			int restExp = MenuCommon.RestChocoboExp( data );
			int nextLvInclusionCost = MenuCommon.NeedChocoboExp( data );
			int nonLvInclusionCost = nextLvInclusionCost - restExp;
			
			this.RestExp.text = restExp.ToString();
			// When need is 0 or less, the gauge is shown full, which also avoids dividing by zero.
			if (nextLvInclusionCost > 0) {
				this.ExpGauge.setGaugeNonCallback((float)nonLvInclusionCost / (float)nextLvInclusionCost, 0, 0);
			} else {
				this.ExpGauge.setGaugeNonCallback(1, 0, 0);
			}

			this.gameObject.SetActive(true);
		} else {
			this.gameObject.SetActive(false);
		}
	}
}
