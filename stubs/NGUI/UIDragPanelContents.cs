// Part of the NGUI stand-in: passes touches on a content object to its draggable panel.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	// Left unwired: null means the panel found in the parents.
	[System.NonSerialized]
	public UIDraggablePanel draggablePanel;

	void Start()
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
	}

	void OnPress(bool pressed)
	{
		if (enabled && draggablePanel != null) draggablePanel.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && draggablePanel != null) draggablePanel.Drag(delta);
	}

	void OnScroll(float delta)
	{
		if (enabled && draggablePanel != null) draggablePanel.Scroll(delta);
	}
}
