/// <summary>
/// Battle bonus record; gauge values are floats, while attack, heal and defence bonuses are whole
/// numbers.
/// </summary>
public class m_battle_memento
{
	public int Id { get; set; }						// 付与効果
	public string Name { get; set; }				// 名前
	public float GaugeUp { get; set; }				// ブレイクゲージ増加量
	public float BreakNumUp { get; set; }			// ブレイク回数増多倍率
	public int GaugeDownWaitFrame  { get; set; }	// ブレイクゲージ減少遅延時間
	public float GaugeDownRate { get; set; }		// ブレイクゲージ減少遅延時間からの減少速度
	public int AtkBonus { get; set; }				// 物理攻撃パラメータ
	public int MgcBonus { get; set; }				// 魔法攻撃パラメータ
	public int HealBonus { get; set; }				// 回復上昇量
	public int HealRate { get; set; }				// 回復上昇率
	public int DefBonus { get; set; }				// 防御上昇量
	public int HealMul { get; set; }				// 回復乗算値
	public int HealInt { get; set; }				// 回復係数
}
