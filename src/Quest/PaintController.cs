using UnityEngine;

/// <summary>
/// 塗りの操作 (盤の入力モード)
/// </summary>
public class PaintController : MonoBehaviour
{
	private bool mIsInit;

	public void Initialize(){ mIsInit = true; }
}
