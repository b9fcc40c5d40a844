/*
 * Loads a Resources text asset as JSON (an array of arrays of T) into a list of row lists, which
 * Count and the indexer then read; a missing asset only logs a warning and leaves it empty.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

namespace IdxResCS {

	//---------------------//
	// 索引データファイル: Resources のテキスト (行の組の配列) を読み、番号で組を返す
	// 例: file[3][0] は 4 番目の組の先頭行
	public class File<T>
	{
		private List<List<T>> mData = new List<List<T>>();

		public File(string path)
		{
			TextAsset text = Resources.Load(path, typeof(TextAsset)) as TextAsset;
			if (text == null)
			{
				Debug.LogWarning("IdxRes: no data " + path);
				return;
			}
			T[][] data = JsonReader.Deserialize<T[][]>(text.text);
			if (data == null) return;
			foreach (T[] rows in data)
			{
				// A null inner array becomes an empty group, so indices still match the file's
				// order.
				mData.Add(new List<T>(rows ?? new T[0]));
			}
		}

		// 組の数
		public int Count { get { return mData.Count; } }

		public List<T> this[int index] { get { return mData[index]; } }
	}

}
