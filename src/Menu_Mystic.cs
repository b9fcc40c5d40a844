using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Mystic weapons: the create menu (recipes of mystic weapons, opened in the alchemy screen) and
/// the additional-ability tree of the chosen weapon, where an ability is unlocked with rosettas
/// (and, for element attach, the element picked on the ring).
/// </summary>
public class Menu_Mystic : BodyMenuBase
{
	/// <summary>One node of the ability tree: its master row, its children and its entry.</summary>
	public class Additional
	{
		public m_mystic_additional AdditionalData;
		public List<Additional> Children = new List<Additional>();
		public AdditionalItem Item;
	}

	/// <summary>Quest background shown behind the mystic screens.</summary>
	public const int MysticMenuBGNo = 9;
	public static readonly Vector3 AdditionalBasePosition = new Vector3(0f, 200f, 0f);
	public const float AdditionalOffsetWidth = 180f;
	public const float AdditionalOffsetHeight = -120f;
	public const float RecipeOffsetHeight = -110f;

	private static GameObject menuMysticScriptObject;
	public static GameObject MenuMysticScriptObject { get { return menuMysticScriptObject; } }

	/// <summary>The weapon whose tree is shown.</summary>
	public static u_item SelectMysticWeapon;
	/// <summary>The node whose detail window is open.</summary>
	public static Additional SelectAdditional;
	/// <summary>Rosettas the detail window picked for the unlock.</summary>
	public static List<u_item> AdditionalMaterial = new List<u_item>();
	/// <summary>Element picked on the element ring (MysticDetail_ElementAttach.AttachElement).</summary>
	public static int MysticOption;

	public GameObject treeObject;
	public GameObject additionalTemplate;
	public Transform additionalParent;
	public GameObject createObject;
	public GameObject recipeTemplate;
	public Transform recipeParent;

	private List<Additional> additionalList = new List<Additional>();

	void Awake()
	{
		menuMysticScriptObject = gameObject;
		// The entry's idol effects, one a category of the abilities (rows the editor filled).
		AdditionalItem item = additionalTemplate.GetComponent<AdditionalItem>();
		int categories = 0;
		foreach (m_mystic_additional row in MasterData.MysticAdditionalData.Values)
		{
			categories = Mathf.Max(categories, row.Category + 1);
		}
		item.IdolEffect = new ParticleSystem[categories];
		for (int i = 0; i < categories; i++)
		{
			GameObject effect = new GameObject("IdolEffect" + i);
			effect.transform.parent = additionalTemplate.transform;
			item.IdolEffect[i] = effect.AddComponent<ParticleSystem>();
		}
		// The detail window's set shown with the materials (rows the editor filled): their slots.
		MysticDetail detail = MainMenuScript.mainMenuScript.windowManager.mysticDetail.GetComponent<MysticDetail>();
		if (detail.MatSet == null)
		{
			detail.MatSet = new GameObject[] { detail.MaterialParent };
		}
		additionalTemplate.SetActive(false);
		recipeTemplate.SetActive(false);
	}

	public override GameObject Initialize()
	{
		return gameObject;
	}

	private void setMysticUI(string sub_name)
	{
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		MainMenuScript.setSubCategoryName(sub_name, false);
		MainMenuScript.dispQuestBG(MysticMenuBGNo);
	}

	/// <summary>The recipes that make a mystic weapon (a weapon with a mystic rarity).</summary>
	private void dispCreateMenu()
	{
		setMysticUI("幻の武器作成");
		treeObject.SetActive(false);
		createObject.SetActive(true);
		clearChildren(recipeParent);

		int count = 0;
		foreach (KeyValuePair<int, m_recipe_alchemy> pair in MasterData.RecipeAlchemyData)
		{
			m_recipe_alchemy recipe = pair.Value;
			if (recipe.ResKind != (int)MasterData.RecipeItemKind.Weapon
				|| !MasterData.UnitWeaponData.ContainsKey(recipe.ResID)
				|| MasterData.UnitWeaponData[recipe.ResID].ExRare <= 0)
			{
				continue;
			}
			GameObject obj = Instantiate(recipeTemplate);
			obj.transform.parent = recipeParent;
			obj.name = "Recipe" + count;
			obj.transform.localPosition = recipeTemplate.transform.localPosition + new Vector3(0f, RecipeOffsetHeight * count, 0f);
			obj.transform.localScale = recipeTemplate.transform.localScale;
			obj.GetComponent<CreateRecipe>().recipeID = recipe.Id;
			UISprite icon = obj.transform.Find("ItemIcon").GetComponent<UISprite>();
			icon.atlas = AssetLoader.GetItemAtlas();
			icon.spriteName = MenuCommon.GetIconSprName((int)MasterData.RecipeItemKind.Weapon, recipe.ResID);
			obj.transform.Find("Name").GetComponent<UILabel>().text = recipe.Title;
			obj.SetActive(true);
			count++;
		}
	}

	/// <summary>
	/// The ability tree of SelectMysticWeapon: the abilities without a prerequisite are the roots
	/// and every other one hangs under its prerequisite, one row further down.
	/// </summary>
	private void dispAdditionalTree()
	{
		setMysticUI(SelectMysticWeapon.getItemName());
		createObject.SetActive(false);
		treeObject.SetActive(true);
		clearChildren(additionalParent);
		additionalList = buildTree(MasterData.MysticAdditionalData.Values);

		int column = 0;
		foreach (Additional root in additionalList)
		{
			column = placeNode(root, 0, column);
		}
	}

	/// <summary>Roots of the tree made of rows, each hung under its prerequisite, in id order.</summary>
	public static List<Additional> buildTree(IEnumerable<m_mystic_additional> rows)
	{
		Dictionary<int, Additional> nodes = new Dictionary<int, Additional>();
		List<m_mystic_additional> sorted = new List<m_mystic_additional>(rows);
		sorted.Sort((a, b) => a.Id.CompareTo(b.Id));
		foreach (m_mystic_additional row in sorted)
		{
			Additional node = new Additional();
			node.AdditionalData = row;
			nodes[row.Id] = node;
		}
		List<Additional> roots = new List<Additional>();
		foreach (m_mystic_additional row in sorted)
		{
			Additional parent;
			if (row.PreAdditional != 0 && nodes.TryGetValue(row.PreAdditional, out parent))
			{
				parent.Children.Add(nodes[row.Id]);
			}
			else
			{
				roots.Add(nodes[row.Id]);
			}
		}
		return roots;
	}

	/// <summary>Places node at row depth and its children below it; returns the next free column.</summary>
	private int placeNode(Additional node, int depth, int column)
	{
		GameObject obj = Instantiate(additionalTemplate);
		obj.transform.parent = additionalParent;
		obj.name = "Additional" + node.AdditionalData.Id;
		obj.transform.localPosition = AdditionalBasePosition + new Vector3(AdditionalOffsetWidth * column, AdditionalOffsetHeight * depth, 0f);
		obj.transform.localScale = additionalTemplate.transform.localScale;
		obj.SetActive(true);
		node.Item = obj.GetComponent<AdditionalItem>();
		node.Item.LineAnimations = new List<GameObject>();
		node.Item.setAdditionalItem(node);

		int next = column;
		for (int i = 0; i < node.Children.Count; i++)
		{
			next = placeNode(node.Children[i], depth + 1, next);
			// A learned node shows the lines to its children.
			if (SelectMysticWeapon.isLearningAdditional(node.AdditionalData.Id))
			{
				node.Item.childRootEnable(i);
			}
		}
		return Mathf.Max(next, column + 1);
	}

	private static void clearChildren(Transform parent)
	{
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			Destroy(parent.GetChild(i).gameObject);
		}
	}

	/// <summary>Restarts the branch line animations of the tree so they run in step.</summary>
	public void resetAnimation()
	{
		foreach (Transform child in additionalParent)
		{
			AdditionalItem item = child.GetComponent<AdditionalItem>();
			if (item == null || item.LineAnimations == null)
			{
				continue;
			}
			foreach (GameObject line in item.LineAnimations)
			{
				if (line.activeSelf)
				{
					line.SetActive(false);
					line.SetActive(true);
				}
			}
		}
	}

	/// <summary>Yes of the detail window: unlocks SelectAdditional with the picked rosettas.</summary>
	private void confirmAdditionalWindow()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeMysticDetailWindow();
		int element = SelectAdditional.AdditionalData.Type == m_mystic_additional.AdditionalType.ElementAttach ? MysticOption : 0;
		GameObject obj = new GameObject("item_setadditional_apiobj");
		Item_setadditional api = obj.AddComponent<Item_setadditional>();
		api.startAdditional(SelectMysticWeapon, SelectAdditional.AdditionalData, AdditionalMaterial, element, this);
	}

	/// <summary>After an unlock: the tree shows the new state and the node plays its effect.</summary>
	public void finishAdditional()
	{
		foreach (Transform child in additionalParent)
		{
			AdditionalItem item = child.GetComponent<AdditionalItem>();
			if (item != null && item.AdditionalData != null)
			{
				item.refresh();
			}
		}
		if (SelectAdditional != null && SelectAdditional.Item != null)
		{
			SelectAdditional.Item.runEffect();
			for (int i = 0; i < SelectAdditional.Children.Count; i++)
			{
				SelectAdditional.Item.childRootEnable(i);
			}
		}
	}
}
