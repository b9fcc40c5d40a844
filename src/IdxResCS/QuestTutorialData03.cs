namespace IdxResCS
{
	/// <summary>
	/// @brief EventTutorialData0300のデータクラス.
	/// </summary>
	public class QuestTutorialData03
	{
		/// <summary>
		/// Row indices 0 to 26 of this script. Max (27) is the row count, usable as a length or
		/// loop bound but not as a row.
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
			QTutoData08 = 8,
			QTutoData09 = 9,
			QTutoData10 = 10,
			QTutoData11 = 11,
			QTutoData12 = 12,
			QTutoData13 = 13,
			QTutoData14 = 14,
			QTutoData15 = 15,
			QTutoData16 = 16,
			QTutoData17 = 17,
			QTutoData18 = 18,
			QTutoData19 = 19,
			QTutoData20 = 20,
			QTutoData21 = 21,
			QTutoData22 = 22,
			QTutoData23 = 23,
			QTutoData24 = 24,
			QTutoData25 = 25,
			QTutoData26 = 26,
			/// <summary>
			/// Max must stay one past the last row, so adding a row means moving Max up.
			/// </summary>
			Max = 27,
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
