/// <summary>
/// モグショップ用クラス
/// </summary>
public class m_mog_shop {
	/// <summary>
	/// Shop goods row; Kind is typed as Define.eItemType rather than a raw integer.
	/// </summary>
	public m_mog_shop() {
	}
	//商品ID
	public int Id {get; set;} 
	//Item分類
	public Define.eItemType Kind {get; set;} 
	//消費アイテム
	public int Iid {get; set;} 
	//必要ポイント
	public int Point {get; set;} 
	//対象装備ニックネーム
	public int DefWeapon {get; set;} 
	//回数制限有無
	public bool Limited {get; set;} 
}
