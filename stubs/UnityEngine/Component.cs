// Part of the Unity engine stand-in: components and behaviours.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject != null ? mGameObject.mTransform : null; } }

		public string tag
		{
			get { return mGameObject.tag; }
			set { mGameObject.tag = value; }
		}

		public override string name
		{
			get { return mGameObject != null ? mGameObject.name : base.name; }
			set { if (mGameObject != null) mGameObject.name = value; else base.name = value; }
		}

		/// <summary>
		/// An undefined tag simply gives false here; Unity reports an error for it.
		/// </summary>
		public bool CompareTag(string t) { return mGameObject.tag == t; }

		// Called on a stand-in component's field-by-field copy made by Instantiate.
		internal virtual void OnCloned() { }

		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return mGameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { mGameObject.GetComponents(results); }
		public Component GetComponentInChildren(Type t) { return mGameObject.GetComponentInChildren(t); }
		public Component GetComponentInChildren(Type t, bool includeInactive) { return mGameObject.GetComponentInChildren(t, includeInactive); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t) { return mGameObject.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return mGameObject.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { mGameObject.GetComponentsInChildren(includeInactive, results); }
		public Component GetComponentInParent(Type t) { return mGameObject.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return mGameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { mGameObject.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { mGameObject.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { mGameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { mGameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { mGameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { mGameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return mEnabled && mGameObject != null && mGameObject.activeInHierarchy; } }
	}
}
