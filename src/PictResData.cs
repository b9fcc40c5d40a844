using PrsEditor;
using PrsRes;

/// <summary>
/// What the picross-board screen shares with the menus: the puzzle chosen, the board in play, the
/// resume save and the result of the round.
/// </summary>
public static class PictResData
{
	/// <summary>
	/// The puzzle chosen on the list (or by a draw).
	/// </summary>
	public class MondaiData
	{
		public int id = 1;
		public int grpId;
		public int dispId;
		public string title = string.Empty;
		public int listId;
		public int size = 5;
		public int rarity;
		public bool isFirst = true;
		public bool isMoogle;
		public bool isReward;
	}

	public static MondaiData mondaiData = new MondaiData();
	public static ResumeData.PictResume resumeData;
	public static ResumeData.PictSystemData systemData;

	/// <summary>Set when the board was entered by resuming; the list then hides its return button.</summary>
	public static bool resumeBack;

	public static PrsResData resData;
	public static Prs_Play prs;
	public static UnityEngine.GameObject mainGame;
	public static int fieldChipNum;

	// Result of the round.
	public static int penaltyCount;
	public static int clearTime;
	public static bool isGiveUp;
	public static bool isFirstPlay;
	public static bool isPerfect;
	public static bool isFirstPerfect;
	public static bool isNewRecord;

	public static bool isPlayPaintSe = true;

	// Plate draws.
	public static bool isNew;
	public static int plateColor;

	static PictResData()
	{
		// The picross and plate screens. The main menu's table names three of them with their
		// screen classes as roots; it is made first, so these entries replace them.
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MainMenuScript).TypeHandle);
		SeqList.Entry("Prs_PicrossMain", "PrsPicrossMainScene");
		SeqList.Entry("Menu_Pict_Check", "MenuPictCheckScene");
		SeqList.Entry("Menu_Plate", "MenuPlateScene");
		SeqList.Entry("Menu_NewPlate", "MenuNewPlateScene");
		SeqList.Entry("Enshutu_Plate", "MenuPlateGetScene");
		SeqList.Entry("Enshutu_PlateChain", "MenuPlateChainScene");
		// The main menu reads the resume flag at start to go back into an unfinished board.
		resumeData = SaveLoadUtility.LoadFile<ResumeData.PictResume>(ResumeData.PictResumeDataFileName);
		systemData = SaveLoadUtility.LoadFile<ResumeData.PictSystemData>(ResumeData.PictSystemDataFileName);
	}

	public static void ResultParamInit()
	{
		clearTime = 0;
		isGiveUp = false;
		isFirstPlay = false;
		isPerfect = false;
		isFirstPerfect = false;
		isNewRecord = false;
	}
}
