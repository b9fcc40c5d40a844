using UnityEngine;

/// <summary>
/// サポートメモリアの一覧
/// </summary>
public class SupportCharaListController : MonoBehaviour
{
	private bool mIsInit;

	public void Initialize(){ mIsInit = true; }
}
