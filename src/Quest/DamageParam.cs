/// <summary>
/// 1 回分の攻撃のダメージ (PlayerChara が対象ごとに配列で持つ)
/// </summary>
public struct DamageParam
{
	public float damage;
	public bool isCritical;
	public DamageController.eDamageResultType type;
}
