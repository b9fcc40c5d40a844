/// <summary>Item kinds by name, in the numbering of Define.eItemType, for MenuCommon.GetIconSprName.</summary>
public class CommonItemType
{
	public const int ITEM = (int)Define.eItemType.material;
	public const int GEM = (int)Define.eItemType.gem;
}
