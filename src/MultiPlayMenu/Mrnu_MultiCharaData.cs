using System;

using MultiPlayMenu;

namespace MultiPlayMenu
{
	/// <summary>
	/// Fills one character slot on the multiplayer prep screen from a memoria set.
	/// </summary>
	public class Mrnu_MultiCharaData : UnityEngine.MonoBehaviour
	{
		/** Working Object **/
		public UISprite usCharacter;					// (MultiMenu) reference to character picture, set in inspector
		public UnityEngine.GameObject goSkillIcon;		// (MultiMenu) reference to skill icon object, set in inspector
		public UILabel ulSkillName;						// (MultiMenu) reference to skill name label, set in inspector
		public UILabel ulLvNum;							// (MultiMenu) reference to level label, set in inspector
		public UISprite usPremiumSkillIcon;				// (MultiMenu) reference to premium skill icon picture, set in inspector
		public UISprite usGradeIcon;					// (MultiMenu) reference to grade picture, set in inspector
		public UISprite[] usOverFusionIconArray;		// (MultiMenu) reference to overfusion pictures, set in inspector
		
		// (MultiMenu) colors for level
		private UnityEngine.Color colorLvMax = new UnityEngine.Color(1.0f, 0.7647059f, 0.14901961f, 1.0f);
		private UnityEngine.Color colorLvNormal = new UnityEngine.Color(1.0f, 1.0f, 1.0f, 1.0f);
		
		/* (MultiMenu) Set data for multiplayer prep screen (color, text, and images)
			* If memoria set does not exist, this object is hidden
		*/
		public void	setData(MenuCommon.MemoriaSet mset)
		{
			// A null set hides the whole slot and returns before any widget is written, so hidden
			// widgets keep whatever the previous call set.
			if (mset == null) {
				this.gameObject.SetActive(false);
				return;
			}
			this.gameObject.SetActive(true);
			
			// set the character picture
			m_unit_character mc = m_unit_character.getCharacterData(mset.Memoria.Cid);
			usCharacter.atlas =  AssetLoader.GetCharaAtlas();
			// Gid is padded to three digits, e.g. Gid 7 gives "Menu_Job_007_0".
			usCharacter.spriteName =  string.Format("Menu_Job_{0:D3}_0", mc.Gid);
			
			// set skill icon and name
			if (mset.Memoria.SkillID == 0) {
				// SkillID 0 means no skill; only the icon object is hidden, and ulSkillName is not
				// written in this branch.
				goSkillIcon.SetActive(false);
			} else {
				bool isUnique;
				m_unit_job_skill ms = mset.Memoria.getUnitJobSkill(mset.Item, out isUnique);
				goSkillIcon.SetActive(true);
				ulSkillName.text = ms.Name;
			}
			
			// set level and appropriate coloring
			if ( mset.Memoria.isLimitLv() ) {
				ulLvNum.text = "MAX";
				ulLvNum.color = colorLvMax;
			} else {
				ulLvNum.text = mset.Memoria.Lv.ToString();
				ulLvNum.color = colorLvNormal;
			}
			
			// set premium skill
			if (mset.Memoria.PremiumSkillID != 0) {
				usPremiumSkillIcon.gameObject.SetActive(true);
				usPremiumSkillIcon.spriteName = string.Format("Menu_MeIcon_{0}", mset.Memoria.getPremiumSkillData().getMemento().ToString());
			} else {
				usPremiumSkillIcon.gameObject.SetActive(false);
			}
			
			// set grade icon
			usGradeIcon.spriteName = MenuCommon.getGradeIconName(mset.Memoria);
			
			// set overfusion icons
			for (int i = 0; i < 5; i++) {
				// Only the first OverFusionLimit icons are shown, and the first OverFusionNum of
				// those are filled. E.g. limit 3 and num 1 gives icon 0 filled, icons 1 and 2
				// empty, icons 3 and 4 hidden. The loop always runs five times, so
				// usOverFusionIconArray needs at least five entries.
				if (mset.Memoria.getUnitData().OverFusionLimit > i) { 
					usOverFusionIconArray[i].gameObject.SetActive(true);
					if (mset.Memoria.OverFusionNum > i) {
						usOverFusionIconArray[i].spriteName = "Menu_OverFusionLv_1";
					} else {
						usOverFusionIconArray[i].spriteName = "Menu_OverFusionLv_0";
					}
				} else {
					usOverFusionIconArray[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
