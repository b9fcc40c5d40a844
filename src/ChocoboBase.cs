using System;
using UnityEngine;

/// <summary>
/// Base of the chocobo map scripts: the static events the map raises (QuestMain, ChocoboUI listen)
/// and the OnEvent* methods that raise them.
/// </summary>
public class ChocoboBase : MonoBehaviour
{
	public static event Action<int> evEnemyExclamationTap;
	public static event Action<int> evEnemyBattleTap;
	public static event Action evMapClear;
	public static event Action<Vector4> evBattlePosition;
	public static event Action<int> evAfterBattleAnimEnd;
	public static event Action evMovOneStep;
	public static event Action<int> evAddTrapDebuff;
	public static event Action<int, int, int> evItemInfoOpen;
	public static event Action evItemInfoClose;
	// Answers how many of an item (kind, item_id) the bag can still take.
	public static event Func<int, int, int> evItemLimitCheck;

	protected void OnEventEnemyExclamationTap(int bid)
	{
		if (evEnemyExclamationTap != null)
		{
			evEnemyExclamationTap(bid);
		}
	}

	protected void OnEventEnemyBattleTap(int bid)
	{
		if (evEnemyBattleTap != null)
		{
			evEnemyBattleTap(bid);
		}
	}

	protected void OnEventMapClear()
	{
		if (evMapClear != null)
		{
			evMapClear();
		}
	}

	// x, y: chocobo chip; z, w: enemy chip.
	protected void OnEventBattlePosition(Vector4 pos)
	{
		if (evBattlePosition != null)
		{
			evBattlePosition(pos);
		}
	}

	// stat: 0 clear, 1 dead, 2 revive.
	protected void OnEventAfterBattleAnimEnd(int stat)
	{
		if (evAfterBattleAnimEnd != null)
		{
			evAfterBattleAnimEnd(stat);
		}
	}

	protected void OnEventMovOneStep()
	{
		if (evMovOneStep != null)
		{
			evMovOneStep();
		}
	}

	protected void OnEventTrapAddDebuff(int trapId)
	{
		if (evAddTrapDebuff != null)
		{
			evAddTrapDebuff(trapId);
		}
	}

	protected void OnEventItemInfoOpen(int kind, int itemId, int num)
	{
		if (evItemInfoOpen != null)
		{
			evItemInfoOpen(kind, itemId, num);
		}
	}

	protected void OnEventItemInfoClose()
	{
		if (evItemInfoClose != null)
		{
			evItemInfoClose();
		}
	}

	// With no listener the bag is taken to have room (the get button already checks the bag).
	protected int OnEventItemLimitCheck(int kind, int itemId)
	{
		if (evItemLimitCheck != null)
		{
			return evItemLimitCheck(kind, itemId);
		}
		return 1;
	}
}
