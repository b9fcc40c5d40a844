/*
 * Plain data for one server entry: number, url, room and player limits, and flags.
 */
using UnityEngine;

namespace MultiPlayMenu
{
	public class PhotonMasterData {
		public int no;
		public string url;
		public int roomLimit;
		public int playerLimit;
		public bool isAlive;
		public bool check;
	}
}
