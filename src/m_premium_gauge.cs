/// <summary>
/// 海外ガチャパワーキューブデータ.
/// </summary>
public class m_premium_gauge {
	/// <summary>作業機械数MAX.</summary>
	public const int	c_WorkMax	= 4;

	/// <summary>
	/// The point and time arrays stay null until they are assigned.
	/// </summary>
	public m_premium_gauge() {
	}

	/// <summary>ガチャID.</summary>
	public int Id{ get; set;}
	/// <summary>EP越えたパワーキューブ.</summary>
	public	int[]	point	{	get;	set;	}
	/// <summary>加算時間.</summary>
	public	int[]	time	{	get;	set;	}
}
