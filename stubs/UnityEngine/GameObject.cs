// Part of the Unity engine stand-in: game objects and their components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal Transform mTransform;
		internal bool mActiveSelf = true;
		internal bool mDontDestroy;
		internal bool mIsAsset;
		internal int mPlaceholderDepth;
		// Resources path of a blank prefab (and of its copies); null otherwise.
		internal string mResourcePath;

		// true for the blank objects the stand-in makes for editor-wired fields and missing prefabs,
		// and for a scene's root made in code (the scene's objects are not written).
		public bool isPlaceholder { get; set; }

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			mIsAsset = asset;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (!asset) Engine.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mTransform; } }

		public bool activeSelf { get { return mActiveSelf; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public bool activeInHierarchy
		{
			get
			{
				if (!mActiveSelf || mDestroyed) return false;
				Transform p = mTransform.mParent;
				return p == null || p.mGameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (mDestroyed || mActiveSelf == value) return;
			if (mIsAsset) { mActiveSelf = value; return; }
			bool parentActive = mTransform.mParent == null || mTransform.mParent.mGameObject.activeInHierarchy;
			mActiveSelf = value;
			if (!parentActive) return;
			if (value) Engine.Activate(this);
			else Engine.Deactivate(this);
		}

		public void SetActiveRecursively(bool value)
		{
			foreach (Transform c in mTransform) c.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}

		/// <summary>
		/// The tag is compared as a plain string, so a tag that is not defined just gives false,
		/// unlike Unity, which reports an error for it.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (mDestroyed) return null;
			if (type == typeof(Transform)) return mTransform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			mComponents.Add(c);
			if (!mIsAsset) Engine.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
			{
				if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
			}
			// On a placeholder, a missing concrete component is added and returned instead of
			// null, unlike Unity, which returns null when no component of that type is attached.
			if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return Engine.SceneComponent(AddComponent(type));
			return null;
		}

		public T GetComponent<T>()
		{
			object c = GetComponent(typeof(T));
			return c is T t ? t : default(T);
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in mComponents)
			{
				if (!c.mDestroyed && c.GetType().Name == type) return c;
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in mComponents)
			{
				if (!c.mDestroyed && type.IsInstanceOfType(c)) l.Add(c);
			}
			return l.ToArray();
		}

		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in mComponents)
			{
				if (!c.mDestroyed && c is T t) l.Add(t);
			}
			return l.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			CollectInChildren(type, includeInactive, l, true);
			if (l.Count > 0) return l[0];
			// On a placeholder this also adds a missing component and returns it, where Unity
			// would return null.
			if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(type);
			return null;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			object c = GetComponentInChildren(typeof(T), includeInactive);
			return c is T t ? t : default(T);
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			CollectInChildren(type, includeInactive, l, false);
			return l.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> l = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, l, false);
			T[] r = new T[l.Count];
			for (int i = 0; i < l.Count; i++) r[i] = (T)(object)l[i];
			return r;
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> l, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in mComponents)
			{
				if (!c.mDestroyed && type.IsInstanceOfType(c))
				{
					l.Add(c);
					if (firstOnly) return;
				}
			}
			foreach (Transform ch in mTransform.mChildren.ToArray())
			{
				ch.mGameObject.CollectInChildren(type, includeInactive, l, firstOnly);
				if (firstOnly && l.Count > 0) return;
			}
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				if (!t.mGameObject.activeInHierarchy) continue;
				foreach (Component c in t.mGameObject.mComponents)
				{
					if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
				}
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			object c = GetComponentInParent(typeof(T));
			return c is T t ? t : default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> l = new List<T>();
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				if (!includeInactive && !t.mGameObject.activeInHierarchy) continue;
				l.AddRange(t.mGameObject.GetComponents<T>());
			}
			return l.ToArray();
		}

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool got = false;
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				if (Engine.Deliver(t.mGameObject, methodName, value)) got = true;
			}
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy) return false;
			bool got = Engine.Deliver(this, methodName, parameter);
			foreach (Transform c in mTransform.mChildren.ToArray())
			{
				if (c.mGameObject.Broadcast(methodName, parameter)) got = true;
			}
			return got;
		}

		// ---- find ----

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (slash < 0)
				{
					if (go.name == name) return go;
					continue;
				}
				if (go.name != first) continue;
				if (name.StartsWith("/") && go.mTransform.mParent != null) continue;
				Transform t = go.mTransform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		/// <summary>
		/// A tag that is not defined just finds nothing here, unlike Unity, which throws for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.AllObjects())
			{
				if (go.activeInHierarchy && go.tag == tag) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Engine.AllObjects())
			{
				if (go.activeInHierarchy && go.tag == tag) l.Add(go);
			}
			return l.ToArray();
		}

		/// <summary>
		/// Every primitive gets a BoxCollider and no mesh, unlike Unity, which uses a sphere,
		/// capsule or mesh collider for the shapes that need one and assigns the built-in mesh.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}

		internal override void OnEngineDestroy()
		{
			base.OnEngineDestroy();
			Engine.Unregister(this);
		}
	}
}
