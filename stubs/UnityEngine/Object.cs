// Part of the Unity engine stand-in: the base object (names, destroy, instantiate, find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int sNextId;

		internal int mId = ++sNextId;
		internal bool mDestroyed;
		string mName = "";

		public virtual string name
		{
			get { return mName; }
			set { mName = value ?? ""; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return mId; }

		public override string ToString() { return mName + " (" + GetType().Name + ")"; }
		public override int GetHashCode() { return mId; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && IsNull(this)); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// ---- destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored here, so assets are destroyed like scene objects,
		/// whereas Unity refuses to destroy an asset unless this flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			Engine.DestroyNow(obj);
		}

		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component c) go = c.gameObject;
			if (go != null) go.transform.root.gameObject.mDontDestroy = true;
		}

		// Called when the object is really destroyed.
		internal virtual void OnEngineDestroy() { mDestroyed = true; }

		// ---- instantiate ----

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity, false); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent, false, Vector3.zero, Quaternion.identity, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Engine.Clone(original, parent, false, Vector3.zero, Quaternion.identity, instantiateInWorldSpace); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, true, position, rotation, false); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Clone(original, parent, true, position, rotation, false); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		// Copy made by Instantiate of an asset (not a game object).
		internal virtual Object CopyAsset() { return ShallowCopy(); }

		internal Object ShallowCopy()
		{
			Object o = (Object)MemberwiseClone();
			o.mId = ++sNextId;
			o.mDestroyed = false;
			return o;
		}

		// ---- find ----

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.SceneObjectsOfType(type, false)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type) { return Engine.SceneObjectsOfType(type, false).ToArray(); }

		public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
		{
			List<Object> l = Engine.SceneObjectsOfType(typeof(T), includeInactive);
			T[] r = new T[l.Count];
			for (int i = 0; i < l.Count; i++) r[i] = (T)l[i];
			return r;
		}
	}
}
