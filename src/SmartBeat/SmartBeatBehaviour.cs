/*
 * Starts the SmartBeat SDK with its log settings, but only when MenuCommon.smartbeat is true, and
 * forwards application pause changes to it.
 */
using UnityEngine;

namespace SmartBeat
{
	public class SmartBeatBehaviour : MonoBehaviour {

		private const string APP_KEY = "YOUR_APP_KEY";
		public void Initialize(){
			if(MenuCommon.smartbeat==true){
				SmartBeat.init(APP_KEY, enabled());
				init();
			}
		}

		
		private void init(){
			//デバッグログを表示する場合
			SmartBeat.enableLog();
			
			//デバッグログにタグ付けする場合（選択可）
			SmartBeat.enableDebugLog("LogTag");
		}

		/// <summary>
		/// Always returns true, so init always receives an enabled flag of true.
		/// </summary>
		private bool enabled(){
			bool checkBox = true;

			return checkBox;
		}

		/// <summary>
		/// Runs on every pause change, even if Initialize never started the SDK.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus) {
			SmartBeat.onPause(pauseStatus);
		}
	}
}
