using UnityEngine;

/// <summary>
/// Debug panel of endless mode ("Endless_Debug", loaded by Menu_Endless.startDebug): picks the
/// side and block that Menu_Endless sends to ENDLESS_GET_DEBUG_BATTLE_DATA, then starts it.
/// </summary>
public class Menu_EndlessDebug : MonoBehaviour
{
	// 0: 表, 1: 裏
	public static int Side = 0;
	public static int Block = 0;

	// 1面10ブロック
	public const int BLOCK_MAX = 10;

	public UILabel ulSide;
	public UILabel ulBlock;

	private void OnStart()
	{
		dispLabel();
	}

	private void dispLabel()
	{
		ulSide.text = (Side == 0) ? "表" : "裏";
		ulBlock.text = (Block + 1).ToString();
	}

	private void ClickSide()
	{
		Side = (Side == 0) ? 1 : 0;
		dispLabel();
	}

	private void ClickBlockUp()
	{
		Block = (Block + 1) % BLOCK_MAX;
		dispLabel();
	}

	private void ClickBlockDown()
	{
		Block = (Block + BLOCK_MAX - 1) % BLOCK_MAX;
		dispLabel();
	}

	private void ClickEntry()
	{
		Menu_Endless.GoMyself.SendMessage("startDebugEntry");
	}
}
