using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Posts one request to the game server and hands the decoded JSON reply to a callback.
/// The post values are sent as form fields (text; lists and dictionaries as JSON). A reply is an
/// error when it carries a "returnCode" other than 1, or "errorCode" without a returnCode (an
/// errorCode beside returnCode 1 is a refusal the success callback reads); it then goes to failure,
/// as does a time-out ({"isTimeout": true}) or a failed transfer ({"isError": true, "returnCode": -1,
/// "errorMessage": ...}). Everything else goes to success. The component may be reused.
/// </summary>
public class API_Access : MonoBehaviour
{
	/// <summary>Seconds a request may take before failure gets "isTimeout".</summary>
	public const float TimeOutSeconds = 30f;

	/// <summary>returnCode of a reply that succeeded.</summary>
	public const int ReturnCodeSuccess = 1;

	static int mAccessCount = 0;
	// Requests of this object still counted in mAccessCount (released if the object goes mid-request).
	int mHeld = 0;

	/// <summary>
	/// True while a request is running (requests started with isEnableAlwaysPush do not count).
	/// Screens ignore taps and keys while it is set.
	/// </summary>
	public static bool AccessSemaphore { get { return mAccessCount > 0; } }

	/// <summary>Password handed to the multiplay server's custom authentication.</summary>
	public static string PhotonPass = "";

	/// <summary>
	/// Starts the request. isStartIndicator shows the busy indicator until the reply is in;
	/// isEnableAlwaysPush leaves AccessSemaphore alone, so input stays enabled meanwhile.
	/// </summary>
	public void StartAccess(string url, Dictionary<string, object> postData, DelegateSuccess success, DelegateFailure failure, bool isStartIndicator = false, bool isEnableAlwaysPush = false)
	{
		StartCoroutine(access(url, postData, success, failure, isStartIndicator, isEnableAlwaysPush));
	}

	void OnDestroy()
	{
		mAccessCount -= mHeld;
		mHeld = 0;
	}

	IEnumerator access(string url, Dictionary<string, object> postData, DelegateSuccess success, DelegateFailure failure, bool isStartIndicator, bool isEnableAlwaysPush)
	{
		if (isStartIndicator)
		{
			Utility.startIndicator();
		}
		if (!isEnableAlwaysPush)
		{
			mAccessCount++;
			mHeld++;
		}

		WWWForm form = new WWWForm();
		if (postData != null)
		{
			foreach (KeyValuePair<string, object> kv in postData)
			{
				form.AddField(kv.Key, fieldText(kv.Value));
			}
		}
		Utility.Log("API_Access:" + url);

		WWW www = new WWW(url, form);
		float limit = Time.realtimeSinceStartup + TimeOutSeconds;
		bool isTimeout = false;
		while (!www.isDone)
		{
			if (Time.realtimeSinceStartup >= limit)
			{
				isTimeout = true;
				break;
			}
			yield return null;
		}

		Dictionary<string, object> ret;
		bool isSuccess = false;
		if (isTimeout)
		{
			ret = new Dictionary<string, object>();
			ret.Add("isTimeout", true);
		}
		else
		{
			ret = decodeReply(www);
			isSuccess = isSuccessReply(ret) && string.IsNullOrEmpty(www.error);
			if (!isSuccess && !ret.ContainsKey("returnCode"))
			{
				ret["returnCode"] = -1;
			}
			if (!string.IsNullOrEmpty(www.error))
			{
				// A failed transfer: the failure handlers offer the retry on "isError".
				ret["isError"] = true;
				if (!ret.ContainsKey("errorMessage")) ret["errorMessage"] = www.error;
			}
		}

		// The semaphore and indicator are released before the callback, which may start the next request.
		if (!isEnableAlwaysPush)
		{
			mAccessCount--;
			mHeld--;
		}
		if (isStartIndicator)
		{
			Utility.endIndicator();
		}

		if (isSuccess)
		{
			if (success != null)
			{
				success(ret);
			}
		}
		else
		{
			Utility.Log("API_Access failure:" + url);
			if (failure != null)
			{
				failure(ret);
			}
		}
	}

	// ポストする値の文字列化
	static string fieldText(object value)
	{
		if (value == null)
		{
			return string.Empty;
		}
		if (value is string)
		{
			return (string)value;
		}
		if (value is bool)
		{
			return ((bool)value) ? "1" : "0";
		}
		if (value is IConvertible)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		return JsonFx.Json.JsonWriter.Serialize(value);
	}

	// 返信のJSONを辞書に
	static Dictionary<string, object> decodeReply(WWW www)
	{
		Dictionary<string, object> ret = null;
		try
		{
			ret = JsonFx.Json.JsonReader.Deserialize(www.text) as Dictionary<string, object>;
		}
		catch (Exception e)
		{
			Utility.Log("API_Access reply is not JSON:" + e.Message);
		}
		if (ret == null)
		{
			ret = new Dictionary<string, object>();
			ret.Add("returnCode", -1);
			ret.Add("errorMessage", string.IsNullOrEmpty(www.error) ? "reply is not a JSON object" : www.error);
		}
		return ret;
	}

	static bool isSuccessReply(Dictionary<string, object> ret)
	{
		if (ret.ContainsKey("errorCode") && !ret.ContainsKey("returnCode"))
		{
			return false;
		}
		if (ret.ContainsKey("returnCode"))
		{
			int code;
			if (!int.TryParse(Convert.ToString(ret["returnCode"], CultureInfo.InvariantCulture), out code) || code != ReturnCodeSuccess)
			{
				return false;
			}
		}
		return true;
	}
}
