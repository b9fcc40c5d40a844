/*
 * Shows one additional ability of the selected mystic weapon: its frame, name, category icon or
 * lock, particle effects, and whether it can be used. These come from
 * Menu_Mystic.SelectMysticWeapon and the stored AdditionalData. setAdditionalItem must run before
 * pushItem, runEffect or refresh, which read that stored data.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdditionalItem : MonoBehaviour
{
	public UISprite Window;
	public UILabel Name;
	public UISprite Lock;
	public UISprite Category;
	public ParticleSystem Effect;
	public ParticleSystem[] IdolEffect;
	public Color NameColor_Enable;
	public Color NameColor_Disable;
	
	public Menu_Mystic.Additional AdditionalData { get; set; }
	public List<GameObject> LineAnimations { get; set; }
	
	public void setAdditionalItem(Menu_Mystic.Additional additional_data)
	{
		AdditionalData = additional_data;
		// Learning picks frame sprite 1 instead of 0 and turns on the idle effect indexed by
		// Category, so Category must be a valid index into IdolEffect.
		bool learning = Menu_Mystic.SelectMysticWeapon.isLearningAdditional(AdditionalData.AdditionalData.Id);
		int exrare = Menu_Mystic.SelectMysticWeapon.getExRare();
		
		Window.spriteName = string.Format("Mystic_Frame_{0}", learning ? 1 : 0);
		Name.text = AdditionalData.AdditionalData.Name;
		
		Category.spriteName = string.Format("Mystic_AddAbi_{0}", AdditionalData.AdditionalData.Category);
		
		Category.gameObject.SetActive(AdditionalData.AdditionalData.Enable);
		Lock.gameObject.SetActive(!AdditionalData.AdditionalData.Enable);
		
		Effect.gameObject.SetActive(false);
		foreach (ParticleSystem ps in IdolEffect)
		{
			ps.gameObject.SetActive(false);
		}
		
		if (learning)
		{
			IdolEffect[AdditionalData.AdditionalData.Category].gameObject.SetActive(true);
			IdolEffect[AdditionalData.AdditionalData.Category].Play();
		}
		
		// Usable only when the ability is enabled and the weapon's ex-rarity is at least OpenMR;
		// for example, exrare 3 with OpenMR 4 gives false. The collider follows Enable alone, so
		// an item locked by rarity is shown as disabled yet still takes presses.
		bool enable = AdditionalData.AdditionalData.Enable && !(exrare < AdditionalData.AdditionalData.OpenMR);
		
		this.GetComponent<ItemTemplateEnabledManager>().setEnabled(enable);
		this.GetComponent<Collider>().enabled = AdditionalData.AdditionalData.Enable;

		Name.color = (enable ? NameColor_Enable : NameColor_Disable);
		
	}
	
	private void pushItem()
	{
		// Keeps the selection before opening the detail window; items with no data, or not
		// enabled, are ignored.
		if (AdditionalData != null && AdditionalData.AdditionalData.Enable)
		{
			SoundDrv.PlaySe("se1001");
			
			Menu_Mystic.SelectAdditional = AdditionalData;
			MainMenuScript.dispMysticDetailWindow(AdditionalData.AdditionalData);
		}
	}
	
	public void runEffect()
	{
		Effect.gameObject.SetActive(true);
		Effect.Play();
		
		IdolEffect[AdditionalData.AdditionalData.Category].gameObject.SetActive(true);
		IdolEffect[AdditionalData.AdditionalData.Category].Play();
	}
	
	public void childRootEnable(int child_num)
	{
		//横にわかれる付加能力の場合
		Transform branch_anim_base_object = this.transform.Find("BranchAnimBase");
		if (branch_anim_base_object != null)
		{
			branch_anim_base_object.gameObject.SetActive(true);
		}
		
		//横線のアニメーション
		Transform branch_anim_horizon_object = this.transform.Find("BranchAnimHorizon" + child_num);
		if (branch_anim_horizon_object != null)
		{
			branch_anim_horizon_object.gameObject.SetActive(true);
		}
		
		//縦線のアニメーション
		for (int i = 0; i <= child_num; ++i)
		{
			Transform branch_anim_vertical_object = this.transform.Find("BranchAnimVertical" + i);
			if (branch_anim_vertical_object != null)
			{
				branch_anim_vertical_object.gameObject.SetActive(true);
			}
		}
		
		//遅れて出るタイプで効果発動演出中に必要(幻の付加能力かレイラ)
		Menu_Mystic.MenuMysticScriptObject.GetComponent<Menu_Mystic>().resetAnimation();
	}
	
	/// <summary>
	/// Rebuilds the display from the stored AdditionalData, reading the weapon's learning state and
	/// ex-rarity again.
	/// </summary>
	public void refresh()
	{
		setAdditionalItem(AdditionalData);
	}
}
