using System;

/// <summary>
/// Info情報データ.
/// </summary>
public class m_news 
{
	/// <summary>
	/// StartDate and EndDate are nullable, so a news entry may have neither bound.
	/// </summary>
	public m_news()
	{}

	/// <summary>iOS/Android区別</summary>
	public int Os{ get; set;}

	/// <summary>種別。お知らせ,メンテ,FAQ(NEWS画面)など画面のどの枠に表示されるか</summary>
	public int Kind{ get; set;}

	/// <summary>文書タイトル</summary>
	public string Title{ get; set;}

	/// <summary>お問い合わせ先</summary>
	public string From{ get; set;}

	/// <summary>サーバー開始メンテ示す 本文に「メンテナンス」文言」入れると使用できる</summary>
	public string DateString{ get; set;}

	/// <summary> 記事内容 </summary>
	public string Body{ get; set;}
	/// <summary> 表示開始日時 </summary>
	public Nullable<DateTime> StartDate{ get; set;}
	/// <summary> 表示終了日時 </summary>
	public Nullable<DateTime> EndDate{ get; set;}
}
