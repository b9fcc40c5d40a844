using UnityEngine;


// データ取得処理スクリプトンの基底クラスです
public abstract class MasterFetchBase : API_ActionBase
{
    /// <summary>
    /// Master取得処理
    /// </summary>
	public abstract void startFetch();
}
