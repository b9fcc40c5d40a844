/// <summary>
/// Holds fusion settings: three decimal factors, a prism id and an integer gil value.
/// </summary>
public class m_fusion_define {

	public m_fusion_define(){}

	public decimal DivAccumExp { get; set; }
	public decimal MulSameCharacter { get; set; }
	public decimal MulGilLevel { get; set; }
	public int TradePrismID { get; set; }
	public int TransParamGil { get; set; }
}
