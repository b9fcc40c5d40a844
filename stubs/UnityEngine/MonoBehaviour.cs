// Part of the Unity engine stand-in: scripts (invokes and coroutines run by Engine).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mStarted;
		internal bool mOnEnableCalled;

		public bool useGUILayout { get; set; } = true;

		public static void print(object message) { Debug.Log(message); }

		// ---- invokes ----

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator e;
			try { e = m.Invoke(this, args) as IEnumerator; }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
			return e != null ? Engine.StartCoroutine(this, e, methodName) : null;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine, null, null); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, null, routine, null); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, null, null, methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null, null); }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal System.Collections.Generic.List<IEnumerator> mStack = new System.Collections.Generic.List<IEnumerator>();
		internal IEnumerator mRoutine;
		internal string mMethodName;
		internal object mWait;
		internal float mWaitUntil;
		internal bool mDone;
		internal int mResumeFrame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float mUntil;
		public WaitForSecondsRealtime(float time) { mUntil = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < mUntil; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> mPredicate;
		public WaitUntil(Func<bool> predicate) { mPredicate = predicate; }
		public override bool keepWaiting { get { return !mPredicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		Func<bool> mPredicate;
		public WaitWhile(Func<bool> predicate) { mPredicate = predicate; }
		public override bool keepWaiting { get { return mPredicate(); } }
	}
}
