/*
 * Opens the alchemy detail screen for a single recipe, the one that recipeID names in
 * MasterData.RecipeAlchemyData.
 */
using UnityEngine;

public class CreateRecipe : MonoBehaviour
{
	public int recipeID;
	
	private void selectWeapon()
	{
		SoundDrv.PlaySe("se1001");
		Menu_PartyScript.MatInitFlag = false;
		Menu_PartyScript.IsCreateMystic = true;
		if (Menu_PartyScript.AlchemyRecipeList == null)
		{
			Menu_PartyScript.AlchemyRecipeList = new System.Collections.Generic.List<m_recipe_alchemy>();
		}
		
		// Clearing the list and adding one entry leaves only this recipe, and index 0 selects it.
		Menu_PartyScript.AlchemyRecipeList.Clear();
		Menu_PartyScript.SelectRecipeIndex = 0;
		
		Menu_PartyScript.AlchemyRecipeList.Add(
			MasterData.RecipeAlchemyData[recipeID]);

		
		MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setAlchemyMenu");
		MenuCommon.nowMenuType = MenuCommon.MenuType.AlchemyDetail;
	
	}
}
