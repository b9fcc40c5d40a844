// Part of the Unity engine stand-in: the frame driver (object registry, message loop, coroutines, invokes, destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> sObjects = new List<GameObject>();
		static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static List<Coroutine> sCoroutines = new List<Coroutine>();
		static List<InvokeEntry> sInvokes = new List<InvokeEntry>();
		static List<KeyValuePair<Object, float>> sPendingDestroy = new List<KeyValuePair<Object, float>>();
		static Dictionary<(Type, string, bool, Type), MethodInfo> sMethods = new Dictionary<(Type, string, bool, Type), MethodInfo>();
		static Dictionary<Type, List<FieldInfo>> sWiredFields = new Dictionary<Type, List<FieldInfo>>();

		// Seconds of simulated time each frame advances.
		public static float FrameStep = 1f / 30f;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float repeat;
		}

		// ---- frames ----

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		// Runs one frame: Start for new scripts, Update, coroutines, invokes, LateUpdate, OnGUI,
		// end-of-frame coroutines, then deferred destroys.
		public static void Frame()
		{
			Time.Advance(FrameStep);
			HttpJob.WaitPending();
			SceneManagement.SceneManager.ProcessPending();
			MonoBehaviour[] list = sBehaviours.ToArray();
			foreach (MonoBehaviour mb in list)
			{
				if (!mb.mStarted && Runs(mb))
				{
					mb.mStarted = true;
					object r = Call(mb, "Start");
					if (r is IEnumerator e) StartCoroutine(mb, e, null);
				}
			}
			// Called exactly once each frame here, while Unity runs FixedUpdate on its own fixed
			// timestep, which may be zero or several times in one frame.
			CallAll(list, "FixedUpdate", true);
			CallAll(list, "Update", true);
			RunCoroutines(false);
			RunInvokes();
			CallAll(list, "LateUpdate", true);
			GUI.BeginFrame();
			// One OnGUI call per frame between GUI.BeginFrame and GUI.EndFrame; Unity calls OnGUI
			// several times a frame, once for each GUI event such as layout and repaint.
			CallAll(sBehaviours.ToArray(), "OnGUI", true);
			GUI.EndFrame();
			RunCoroutines(true);
			RunDestroys();
			Input.EndFrame();
		}

		// Destroys every object, clears scene records, time, input, invokes and coroutines.
		public static void Reset()
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				if (!go.mDestroyed && go.mTransform.mParent == null) DestroyNow(go);
			}
			sObjects.Clear();
			sBehaviours.Clear();
			sCoroutines.Clear();
			sInvokes.Clear();
			sPendingDestroy.Clear();
			SceneManagement.SceneManager.ResetRecords();
			Resources.ClearCache();
			Application.QuitRequested = false;
			Time.ResetClock();
			Input.ResetState();
			GUI.ResetState();
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.mDestroyed && mb.mAwoken && mb.mEnabled && mb.mGameObject.activeInHierarchy;
		}

		static void CallAll(MonoBehaviour[] list, string method, bool startedOnly)
		{
			foreach (MonoBehaviour mb in list)
			{
				if (Runs(mb) && (!startedOnly || mb.mStarted)) Call(mb, method);
			}
		}

		// ---- registry ----

		internal static void Register(GameObject go)
		{
			sObjects.Add(go);
			foreach (Component c in go.mComponents)
			{
				if (c is MonoBehaviour mb) sBehaviours.Add(mb);
			}
		}

		internal static void Unregister(GameObject go) { sObjects.Remove(go); }

		internal static GameObject[] AllObjects() { return sObjects.ToArray(); }

		internal static List<Object> SceneObjectsOfType(Type type, bool includeInactive)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.mDestroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (Component c in go.mComponents)
				{
					if (!c.mDestroyed && type.IsInstanceOfType(c)) l.Add(c);
				}
			}
			return l;
		}

		// ---- lifecycle ----

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			sBehaviours.Add(mb);
			if (mb.mGameObject.activeInHierarchy) Wake(mb);
		}

		// A script a placeholder gives on request stands for one that was in the scene since its
		// load, so it has had its Awake and Start even if its object is inactive now (a prefab asset runs none).
		internal static Component SceneComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.mStarted || mb.mGameObject.mIsAsset) return c;
			if (!mb.mAwoken)
			{
				mb.mAwoken = true;
				FillWiredFields(mb);
				Call(mb, "Awake");
			}
			mb.mStarted = true;
			object r = Call(mb, "Start");
			if (r is IEnumerator e) StartCoroutine(mb, e, null);
			return c;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.mAwoken)
			{
				mb.mAwoken = true;
				FillWiredFields(mb);
				Call(mb, "Awake");
			}
			if (mb.mEnabled && !mb.mOnEnableCalled && !mb.mDestroyed && mb.mGameObject.activeInHierarchy)
			{
				mb.mOnEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (mb.mOnEnableCalled)
			{
				mb.mOnEnableCalled = false;
				Call(mb, "OnDisable");
			}
		}

		// The object just became active in the hierarchy.
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.mDestroyed && go.activeInHierarchy) Wake(mb);
			}
			foreach (Transform ch in go.mTransform.mChildren.ToArray())
			{
				if (ch.mGameObject.mActiveSelf && go.activeInHierarchy) Activate(ch.mGameObject);
			}
		}

		// The object just became inactive in the hierarchy.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					Sleep(mb);
					StopCoroutines(mb, null, null, null);
				}
			}
			foreach (Transform ch in go.mTransform.mChildren.ToArray())
			{
				if (ch.mGameObject.mActiveSelf) Deactivate(ch.mGameObject);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.mGameObject == null || mb.mGameObject.mIsAsset || !mb.mGameObject.activeInHierarchy) return;
			if (mb.mEnabled) Wake(mb);
			else Sleep(mb);
		}

		// Calls a parameterless message on a script; exceptions are logged and the loop goes on.
		internal static object Call(MonoBehaviour mb, string method)
		{
			MethodInfo m = FindMethod(mb.GetType(), method, null, true);
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, null);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
			}
			return null;
		}

		internal static MethodInfo FindMethod(Type type, string name, object arg) { return FindMethod(type, name, arg, false); }

		static MethodInfo FindMethod(Type type, string name, object arg, bool noArgsOnly)
		{
			var key = (type, name, noArgsOnly, arg == null || noArgsOnly ? null : arg.GetType());
			MethodInfo found;
			if (sMethods.TryGetValue(key, out found)) return found;
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0)
					{
						if (zero == null) zero = m;
					}
					else if (ps.Length == 1 && !noArgsOnly && one == null)
					{
						Type pt = ps[0].ParameterType;
						if (arg == null ? (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) : pt.IsInstanceOfType(arg)) one = m;
					}
				}
			}
			found = arg != null ? (one ?? zero) : (zero ?? one);
			sMethods[key] = found;
			return found;
		}

		// Sends a message to every script on the object; true when one had the method.
		internal static bool Deliver(GameObject go, string methodName, object value)
		{
			if (go == null || go.mDestroyed || !go.activeInHierarchy) return false;
			bool got = false;
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.mDestroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), methodName, value);
				if (m == null) continue;
				got = true;
				try
				{
					m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { value } : null);
				}
				catch (TargetInvocationException ex)
				{
					Debug.LogException(ex.InnerException ?? ex);
				}
			}
			return got;
		}

		// ---- editor-wired fields ----

		static List<FieldInfo> WiredFields(Type type)
		{
			List<FieldInfo> l;
			if (sWiredFields.TryGetValue(type, out l)) return l;
			l = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					Type ft = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
					if (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters)) l.Add(f);
				}
			}
			sWiredFields[type] = l;
			return l;
		}

		// Gives null editor-wired fields, and the null rows of wired arrays, blank placeholder objects
		// under the script's object.
		static void FillWiredFields(MonoBehaviour mb)
		{
			GameObject owner = mb.mGameObject;
			// Unity never makes objects for unset references; here each placeholder sits one level
			// deeper than its owner, so a script on an object at depth 3 gets none, and the chain
			// of made objects stops three levels below a scene object.
			if (owner.mPlaceholderDepth >= 3) return;
			foreach (FieldInfo f in WiredFields(mb.GetType()))
			{
				if (mb.mDestroyed) return;
				object value = f.GetValue(mb);
				if (value is Array rows)
				{
					for (int i = 0; i < rows.Length; i++)
					{
						if (ReferenceEquals(rows.GetValue(i), null)) rows.SetValue(Placeholder(owner, f.FieldType.GetElementType(), f.Name + i), i);
					}
				}
				else if (ReferenceEquals(value, null) && !f.FieldType.IsArray)
				{
					value = Placeholder(owner, f.FieldType, f.Name);
					if (value != null) f.SetValue(mb, value);
				}
			}
		}

		static object Placeholder(GameObject owner, Type type, string name)
		{
			// A script of the object's parents (a part's panel, as the editor wires it) is that script.
			Component parentScript = ParentScript(owner, type);
			if (parentScript != null) return parentScript;
			// A placeholder's own scripts get objects and engine and plug-in parts only, no scripts of their own.
			if (owner.mPlaceholderDepth == 2 && typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(MonoBehaviour).Assembly) return null;
			GameObject go = new GameObject(name, true);
			go.isPlaceholder = true;
			go.mPlaceholderDepth = owner.mPlaceholderDepth + 1;
			go.mTransform.SetParent(owner.mTransform, false);
			go.mIsAsset = false;
			Register(go);
			if (type == typeof(Transform)) return go.mTransform;
			if (type == typeof(GameObject)) return go;
			try { return go.AddComponent(type); }
			catch (Exception ex) { Debug.LogException(ex); return null; }
		}

		static Component ParentScript(GameObject owner, Type type)
		{
			if (!typeof(MonoBehaviour).IsAssignableFrom(type)) return null;
			for (Transform t = owner.mTransform.mParent; t != null; t = t.mParent)
			{
				foreach (Component c in t.mGameObject.mComponents)
				{
					if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
				}
			}
			return null;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.mDestroyed || owner.mGameObject == null || !owner.mGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.mOwner = owner;
			co.mRoutine = routine;
			co.mMethodName = methodName;
			sCoroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (true)
			{
				co.mWait = null;
				bool more;
				try
				{
					more = co.mRoutine.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					more = false;
				}
				if (!more || co.mDone)
				{
					co.mDone = true;
					sCoroutines.Remove(co);
					return;
				}
				object cur = co.mRoutine.Current;
				if (cur is WaitForSeconds ws)
				{
					co.mWait = ws;
					co.mWaitUntil = Time.time + ws.mSeconds;
					return;
				}
				if (cur is Coroutine child)
				{
					if (child.mDone) continue;
					co.mWait = child;
					return;
				}
				if (cur is CustomYieldInstruction cy)
				{
					if (!cy.keepWaiting) continue;
					co.mWait = cy;
					return;
				}
				if (cur is AsyncOperation ao)
				{
					if (ao.isDone) continue;
					co.mWait = ao;
					return;
				}
				if (cur is IEnumerator nested)
				{
					Coroutine c2 = StartCoroutine(co.mOwner, nested, null);
					if (c2 == null || c2.mDone) continue;
					co.mWait = c2;
					return;
				}
				if (cur is WaitForEndOfFrame)
				{
					co.mWait = cur;
					co.mResumeFrame = Time.frameCount;
					return;
				}
				co.mResumeFrame = Time.frameCount + 1;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.mWait;
			if (w is WaitForEndOfFrame) return endOfFrame || co.mResumeFrame < Time.frameCount;
			if (endOfFrame) return false;
			if (w == null) return Time.frameCount >= co.mResumeFrame;
			if (w is WaitForSeconds) return Time.time >= co.mWaitUntil;
			if (w is Coroutine c) return c.mDone;
			if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
			if (w is AsyncOperation ao) return ao.isDone;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone || !Ready(co, endOfFrame)) continue;
				if (co.mOwner.mDestroyed) { co.mDone = true; sCoroutines.Remove(co); continue; }
				Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine which, string methodName)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mOwner != (object)owner) continue;
				if (routine != null && co.mRoutine != routine) continue;
				if (which != null && co != which) continue;
				if (methodName != null && co.mMethodName != methodName) continue;
				co.mDone = true;
				sCoroutines.Remove(co);
			}
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.method = method;
			e.due = Time.time + time;
			e.repeat = repeat;
			sInvokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			sInvokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return sInvokes.Exists(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in sInvokes.ToArray())
			{
				if (!sInvokes.Contains(e) || Time.time < e.due) continue;
				if (e.owner.mDestroyed) { sInvokes.Remove(e); continue; }
				if (e.repeat > 0f) e.due += e.repeat;
				else sInvokes.Remove(e);
				if (e.owner.mGameObject.activeInHierarchy || e.repeat <= 0f) Call(e.owner, e.method);
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float t)
		{
			sPendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> p in sPendingDestroy.ToArray())
			{
				if (p.Value > Time.time) continue;
				sPendingDestroy.Remove(p);
				if (!p.Key.mDestroyed) DestroyNow(p.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.mDestroyed) return;
			if (obj is GameObject go)
			{
				if (!go.mIsAsset && go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				if (go.mTransform.mParent != null) go.mTransform.mParent.mChildren.Remove(go.mTransform);
				go.mTransform.mParent = null;
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
				return;
			}
			if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Sleep(mb);
					if (mb.mAwoken) Call(mb, "OnDestroy");
					Forget(mb);
				}
				if (c.mGameObject != null) c.mGameObject.mComponents.Remove(c);
				c.OnEngineDestroy();
				return;
			}
			obj.OnEngineDestroy();
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform ch in go.mTransform.mChildren.ToArray()) DestroyTree(ch.mGameObject);
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.mAwoken && !mb.mDestroyed) Call(mb, "OnDestroy");
					Forget(mb);
				}
				c.OnEngineDestroy();
			}
			go.OnEngineDestroy();
		}

		static void Forget(MonoBehaviour mb)
		{
			StopCoroutines(mb, null, null, null);
			CancelInvoke(mb, null);
			sBehaviours.Remove(mb);
		}

		// ---- instantiate ----

		internal static Object Clone(Object original, Transform parent, bool setPosition, Vector3 pos, Quaternion rot, bool worldSpace)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component comp) srcGo = comp.mGameObject;
			if (srcGo == null)
			{
				Object copy = original.CopyAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = CopyTree(srcGo, map, made);
			root.name = srcGo.name + "(Clone)";
			foreach (GameObject go in made)
			{
				foreach (Component c in go.mComponents) RemapFields(c, map);
			}
			if (parent != null) root.mTransform.SetParent(parent, worldSpace);
			if (setPosition)
			{
				root.mTransform.position = pos;
				root.mTransform.rotation = rot;
			}
			foreach (GameObject go in made)
			{
				go.mIsAsset = false;
				Register(go);
			}
			if (root.activeInHierarchy) Activate(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(src.name, true);
			made.Add(go);
			map[src] = go;
			map[src.mTransform] = go.mTransform;
			go.mActiveSelf = src.mActiveSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			go.isPlaceholder = src.isPlaceholder;
			go.mPlaceholderDepth = src.mPlaceholderDepth;
			go.mResourcePath = src.mResourcePath;
			go.mTransform.CopyLocal(src.mTransform);
			foreach (Component c in src.mComponents)
			{
				if (c is Transform || c.mDestroyed) continue;
				Component cc = CopyComponent(c);
				cc.mGameObject = go;
				go.mComponents.Add(cc);
				map[c] = cc;
			}
			foreach (Transform ch in src.mTransform.mChildren)
			{
				GameObject cgo = CopyTree(ch.mGameObject, map, made);
				cgo.mTransform.mParent = go.mTransform;
				go.mTransform.mChildren.Add(cgo.mTransform);
			}
			return go;
		}

		// Stand-in components are copied field by field; the game's scripts as Unity does: a new instance
		// (field initialisers run) given copies of its serialized fields (public or [SerializeField]).
		static Component CopyComponent(Component src)
		{
			Type type = src.GetType();
			Component c;
			if (type.Assembly == typeof(Engine).Assembly)
			{
				c = (Component)src.ShallowCopy();
				c.OnCloned();
			}
			else
			{
				c = (Component)Activator.CreateInstance(type, true);
				CopySerialized(src, c, type, typeof(MonoBehaviour), 0);
			}
			if (src is Behaviour sb) ((Behaviour)c).mEnabled = sb.mEnabled;
			if (c is MonoBehaviour mb)
			{
				mb.mAwoken = false;
				mb.mStarted = false;
				mb.mOnEnableCalled = false;
			}
			return c;
		}

		static void CopySerialized(object src, object dst, Type type, Type stop, int depth)
		{
			for (Type t = type; t != null && t != stop && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object v;
					if (CopyValue(f.GetValue(src), f.FieldType, depth, out v)) f.SetValue(dst, v);
				}
			}
		}

		// false when Unity would not serialize a value of this type (the copy keeps its initial value).
		static bool CopyValue(object v, Type ft, int depth, out object copy)
		{
			copy = v;
			if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft)) return true;
			// Primitives, enums, strings and engine object references are copied at any depth; any
			// other value past depth 7 is not, so its field keeps its initial value, and an array
			// or list holding such a value is not copied at all, while Unity's own nesting limit
			// is ten levels.
			if (depth > 7) return false;
			if (ft.IsArray && ft.GetArrayRank() == 1)
			{
				if (v == null) return true;
				Array a = (Array)v;
				Type et = ft.GetElementType();
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (!CopyValue(a.GetValue(i), et, depth + 1, out e)) return false;
					na.SetValue(e, i);
				}
				copy = na;
				return true;
			}
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (v == null) return true;
				Type et = ft.GetGenericArguments()[0];
				IList nl = (IList)Activator.CreateInstance(ft);
				foreach (object e in (IList)v)
				{
					object ec;
					if (!CopyValue(e, et, depth + 1, out ec)) return false;
					nl.Add(ec);
				}
				copy = nl;
				return true;
			}
			if (ft.IsValueType) return ft.Namespace == "UnityEngine" || ft.IsSerializable;
			if (ft.IsSerializable && !ft.IsAbstract && !ft.IsInterface && !typeof(Delegate).IsAssignableFrom(ft) && !ft.IsGenericType)
			{
				if (v == null) return true;
				object n;
				try { n = Activator.CreateInstance(v.GetType(), true); }
				catch (Exception) { return false; }
				CopySerialized(v, n, v.GetType(), typeof(object), depth + 1);
				copy = n;
				return true;
			}
			return false;
		}

		static void RemapFields(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				if (t.Assembly == typeof(Engine).Assembly && t.Namespace == "UnityEngine" && (t == typeof(MonoBehaviour) || t == typeof(Behaviour))) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v == null || f.IsInitOnly) continue;
					if (v is Object o)
					{
						Object to;
						if (map.TryGetValue(o, out to)) f.SetValue(c, to);
					}
					else if (v is Array arr && arr.Rank == 1 && !(v is string))
					{
						Array na = (Array)arr.Clone();
						for (int i = 0; i < na.Length; i++)
						{
							Object to;
							if (na.GetValue(i) is Object eo && map.TryGetValue(eo, out to)) na.SetValue(to, i);
						}
						f.SetValue(c, na);
					}
					else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						IList nl = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in list)
						{
							Object to;
							nl.Add(e is Object eo && map.TryGetValue(eo, out to) ? to : e);
						}
						f.SetValue(c, nl);
					}
				}
			}
		}
	}
}
