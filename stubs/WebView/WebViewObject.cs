// Stands in for the unity-webview plug-in's WebViewObject: there is no web view here, calls are logged.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private Action<string> mCallback;
	private bool mVisible;
	private string mUrl;

	public void Init(Action<string> cb = null, bool transparent = false)
	{
		mCallback = cb;
		Debug.Log("WebViewObject.Init transparent=" + transparent);
	}

	public void LoadURL(string url)
	{
		mUrl = url;
		Debug.Log("WebViewObject.LoadURL " + url);
	}

	public void EvaluateJS(string js)
	{
		Debug.Log("WebViewObject.EvaluateJS " + js);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Debug.Log("WebViewObject.SetMargins " + left + "," + top + "," + right + "," + bottom);
	}

	public void SetVisibility(bool v)
	{
		mVisible = v;
		Debug.Log("WebViewObject.SetVisibility " + v);
	}
}
