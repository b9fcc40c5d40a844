using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enabled/disabled look of a button or list template: disabled greys the widgets of objectList
/// (colour times disabledColor), enabled gives back the colours they had. With an empty list
/// every NGUI widget under the template is used. Taps are not touched: callers switch the
/// collider or UIButtonMessage themselves.
/// </summary>
public class ItemTemplateEnabledManager : MonoBehaviour
{
	public List<UIWidget> objectList = new List<UIWidget>();
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

	readonly Dictionary<UIWidget, Color> mBaseColors = new Dictionary<UIWidget, Color>();
	bool mIsEnabled = true;

	public void setEnabled(bool isEnabled)
	{
		objectList.RemoveAll(w => w == null);
		IList<UIWidget> widgets = objectList.Count > 0 ? objectList : GetComponentsInChildren<UIWidget>();
		foreach (UIWidget w in widgets)
		{
			// A colour is taken as the base only while the template shows enabled.
			if (mIsEnabled || !mBaseColors.ContainsKey(w))
			{
				mBaseColors[w] = w.color;
			}
		}
		mIsEnabled = isEnabled;
		foreach (UIWidget w in widgets)
		{
			Color c = mBaseColors[w];
			if (isEnabled)
			{
				w.color = c;
			}
			else
			{
				w.color = new Color(c.r * disabledColor.r, c.g * disabledColor.g, c.b * disabledColor.b, c.a * disabledColor.a);
			}
		}
	}
}
