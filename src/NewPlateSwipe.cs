/*
 * Detects horizontal swipes from touch movement and calls swipeLeft or swipeRight on the plate
 * menu. While pressed, LateUpdate records per-frame x deltas in a queue capped at swipeFrame
 * entries and tracks the current direction, clearing the queue when the direction flips. Positive
 * movement is tagged Left and negative movement Right. On release, a swipe fires only if the queue
 * is full and the summed deltas reach swipeDistance in magnitude.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewPlateSwipe : MonoBehaviour
{
	public enum MoveType
	{
		None  = 0,
		Left  = 1,
		Right = 2,
	}
	
	[System.NonSerialized] public Menu_NewPlate plateMenu;

	bool isRecording;
	Queue<float> xMoveQueue = new Queue<float>();
	Vector2 startPosition;
	Vector2 lastPosition;
	MoveType moveType;
	public int swipeFrame = 5;
	public float swipeDistance = 50.0f;

	private void OnPress(bool is_down)
	{
		Utility.Log("is_down: "+ is_down);
		if (is_down)
		{
			isRecording = true;
			startPosition = UICamera.lastTouchPosition;
			lastPosition = UICamera.lastTouchPosition;
		}
		else
		{
			isRecording = false;
			
			// With the defaults, five frames of -12 sum to -60, whose magnitude of 60 reaches 50,
			// so moveType Right triggers swipeRight; fewer than five recorded frames never count.
			if (xMoveQueue.Count >= swipeFrame)
			{
				float foot = 0;
				foreach (float move in xMoveQueue)
				{
					foot += move;
				}

				if (Mathf.Abs(foot) >= swipeDistance)
				{
					if (moveType == MoveType.Left)
					{
						plateMenu.swipeLeft();
					}
					else if (moveType == MoveType.Right)
					{
						plateMenu.swipeRight();
					}
				}
			}
		}
		
		// Runs on both press and release, so each gesture starts with no direction and an empty
		// queue.
		moveType = MoveType.None;
		xMoveQueue.Clear();
	}
	
	private void LateUpdate()
	{
		if (isRecording)
		{
			float move = UICamera.lastTouchPosition.x - lastPosition.x;
			
			// A reversal discards the collected movement, so only the latest continuous stroke
			// counts; a zero delta keeps the current direction.
			if (moveType == MoveType.Left)
			{
				if (move < 0.0f)
				{
					xMoveQueue.Clear();
					moveType = MoveType.Right;
				}
			}
			else if (moveType == MoveType.Right)
			{
				if (move > 0.0f)
				{
					xMoveQueue.Clear();
					moveType = MoveType.Left;
				}
			}
			else if (moveType == MoveType.None)
			{
				if (move < 0.0f)
				{
					moveType = MoveType.Right;
				}
				else if (move > 0.0f)
				{
					moveType = MoveType.Left;
				}
			}
			
			xMoveQueue.Enqueue(move);
			// Keeps only the most recent swipeFrame deltas.
			if (xMoveQueue.Count > swipeFrame)
			{
				xMoveQueue.Dequeue();
			}

			lastPosition = UICamera.lastTouchPosition;
		}
	}
}
