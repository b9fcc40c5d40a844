/*
 * Tracks Photon ping and an idle-frame counter for a multiplayer session and saves one log record
 * when an error occurs. InitLog resets the ping figures and sets the identifiers, Update adds to
 * them every frame, and SaveErrorLog writes the record to a file.
 */
using UnityEngine;

namespace PffMultiPlay
{
	public class PffmpLogData
	{
		public uint		userID;
		public string	roomID;
		public uint		questID;
		public int		pingMax;
		public int		pingAvr;
		public string	errorMessage1;
		public string	errorMessage2;
	}

	public class PffmpLog : MonoBehaviour {

		PffmpLogData		ldatCache;
		PffmpManager		manageCache;
		

		private	ulong		pingSum			= 0;
		private	ulong		pingFrameCount	= 0;
		private ulong		noOprationCount	= 0;
		private	const int	NoOprationLimit	= 7200;	// 無操作とみなすまでのフレーム数

		public string	logFilePath {
			get {return(SaveLoadUtility.UserDataPath + "/MultiErrorLog.dat");}
		}
		public PffmpLogData	logData {
			get {
				if(ldatCache==null) {
					ldatCache = new PffmpLogData();
				}
				return(ldatCache);
			}
		}
		public PffmpManager	mpManager {
			get {
				// The manager is looked up on the same GameObject and cached; if it is absent, the
				// lookup repeats on each access.
				if(manageCache == null) {
					manageCache = gameObject.GetComponent<PffmpManager>();
				}
				return(manageCache);
			}
		}

		public bool		isNoOpration {
			get {
				// True only after more than 7200 Update calls without initNoOprationCount.
				return(noOprationCount>NoOprationLimit);
			}
		}
		
		void Start () {
			initNoOprationCount();
		}
		

		void Update () {
			int i;
			i = PhotonNetwork.GetPing();
			if(logData.pingMax < i) {
				logData.pingMax = i;
			}
			pingFrameCount++;
			pingSum += (ulong)i;
			// Integer average since InitLog; pings 50, 70 and 91 give 211 / 3 = 70.
			logData.pingAvr = (int)(pingSum / pingFrameCount);

			NoOprationCountUp();
		}

		public void		initNoOprationCount() {
			noOprationCount = 0;
		}
		public void		NoOprationCountUp() {
			noOprationCount++;
		}

		public void InitLog(uint userID , string roomID , uint questID)
		{
			logData.pingMax = 0;
			logData.pingAvr = 0;
			pingSum			= 0;
			pingFrameCount	= 0;
			logData.userID  = userID;
			logData.roomID  = roomID;
			logData.questID = questID;
			logData.errorMessage1 = "n/a";
			logData.errorMessage2 = "n/a";
		}

		public void SaveErrorLog(ePffmpError error , string cause)
		{
			try {
				// Phase and error are written as integers, e.g. "P:2;E:5;C:timeout".
				logData.errorMessage1 = string.Format("P:{0};E:{1};C:{2}" , (int)mpManager.MyPhase , (int)error , cause);
				logData.errorMessage2 = mpManager.getLastDebugLog();
				SaveLoadUtility.SaveFile<PffmpLogData>(logFilePath , logData);
			}
			catch(System.Exception e) {
				Utility.Log("PffmpLog SaveErrorLog : Error => "+e.Message);
			}
		}
	}
}
