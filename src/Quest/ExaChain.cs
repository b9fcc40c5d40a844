using UnityEngine;

/// <summary>
/// エクストラバトルのチェイン (連続撃破) 表示
/// </summary>
public class ExaChain : MonoBehaviour
{
	private int mChain;

	// ターンの終わりに撃破数からチェインを更新する
	public void UpdateBattle()
	{
		mChain = QuestResData.exaTurnList != null ? QuestResData.exaTurnList.Count : 0;
	}

	public int GetChain(){ return mChain; }
}
