namespace IdxResCS
{
	/// <summary>
	/// @brief EventTutorialData0701のデータクラス.
	/// </summary>
	public class QuestTutorialData08
	{
		/// <summary>
		/// Row indices 0 to 7 of this script. Max (8) is the row count, not a valid row.
		/// </summary>
		public enum eID : int
		{
			QTutoData00 = 0,
			QTutoData01 = 1,
			QTutoData02 = 2,
			QTutoData03 = 3,
			QTutoData04 = 4,
			QTutoData05 = 5,
			QTutoData06 = 6,
			QTutoData07 = 7,
			/// <summary>
			/// Max must stay one past the last row.
			/// </summary>
			Max = 8,
		}

		/// <summary>
		/// @brief コマンド番号.
		/// </summary>
		public int command;
		/// <summary>
		/// @brief X座標.
		/// </summary>
		public int posX;
		/// <summary>
		/// @brief Y座標.
		/// </summary>
		public int posY;
		/// <summary>
		/// @brief 値1.
		/// </summary>
		public int value1;
		/// <summary>
		/// @brief 値2.
		/// </summary>
		public int value2;
		/// <summary>
		/// @brief パラメータ0.
		/// </summary>
		public string param0;
		/// <summary>
		/// @brief 待ち時間.
		/// </summary>
		public int wait;
		/// <summary>
		/// @brief Y座標オフセット.
		/// </summary>
		public int ofsY;
	}
}
