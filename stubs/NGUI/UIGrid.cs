// Part of the NGUI stand-in: lays its active children out in cells on Reposition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;

	bool mStarted = false;

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		List<Transform> list = new List<Transform>();
		Transform myTrans = transform;
		for (int i = 0; i < myTrans.childCount; i++)
		{
			Transform t = myTrans.GetChild(i);
			if (t != null && (!hideInactive || NGUITools.GetActive(t.gameObject))) list.Add(t);
		}
		// Names are compared by ordinal character code. NGUI's grid sorts with string.Compare,
		// which uses the culture's rules, so names that differ in case or accents may come out in
		// another order.
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		int x = 0;
		int y = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null) drag.UpdateScrollbars(true);
	}
}
