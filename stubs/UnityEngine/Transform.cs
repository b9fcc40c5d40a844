// Part of the Unity engine stand-in: the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == mParent) return;
			for (Transform t = p; t != null; t = t.mParent) if (t == this) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = mGameObject.activeInHierarchy;
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = p;
			if (p != null)
			{
				p.mChildren.Add(this);
				mGameObject.mDontDestroy = false;
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (!mGameObject.mIsAsset)
			{
				bool nowActive = mGameObject.activeInHierarchy;
				if (nowActive && !wasActive) Engine.Activate(mGameObject);
				else if (!nowActive && wasActive) Engine.Deactivate(mGameObject);
			}
		}

		static float Div(float a, float b) { return b != 0f ? a / b : a; }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.mParent != null) t = t.mParent;
				return t;
			}
		}

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int index) { return mChildren[index]; }

		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

		public Transform Find(string n)
		{
			if (n == null) return null;
			string[] parts = n.Split('/');
			Transform cur = this;
			foreach (string part in parts)
			{
				if (part.Length == 0) continue;
				Transform next = null;
				if (part == "..") next = cur.mParent;
				else
				{
					foreach (Transform c in cur.mChildren)
					{
						if (c.name == part) { next = c; break; }
					}
				}
				// Unlike Unity, which returns null for a missing child, a placeholder that lacks
				// the child makes a blank one on demand. So a path such as "a/b" under a
				// placeholder always resolves, and the children it creates inherit placeholder
				// depth and asset status. A ".." step past the root still gives null.
				if (next == null && cur.mGameObject.isPlaceholder && part != "..") next = cur.PlaceholderChild(part);
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		public Transform FindChild(string n) { return Find(n); }

		// A placeholder's contents are unknown, so a child asked for by name is made blank.
		Transform PlaceholderChild(string n)
		{
			GameObject go = new GameObject(n, true);
			go.isPlaceholder = true;
			go.mPlaceholderDepth = mGameObject.mPlaceholderDepth;
			go.mTransform.mParent = this;
			mChildren.Add(go.mTransform);
			go.mIsAsset = mGameObject.mIsAsset;
			if (!go.mIsAsset) Engine.Register(go);
			return go.mTransform;
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.mParent) if (t == p) return true;
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform c in mChildren.ToArray()) c.SetParent(null, true);
		}

		/// <summary>
		/// A root transform reports 0 here, and SetSiblingIndex below does nothing for it; Unity
		/// orders root objects within their scene and gives their index there.
		/// </summary>
		public int GetSiblingIndex() { return mParent != null ? mParent.mChildren.IndexOf(this) : 0; }

		public void SetSiblingIndex(int index)
		{
			if (mParent == null) return;
			mParent.mChildren.Remove(this);
			mParent.mChildren.Insert(Mathf.Clamp(index, 0, mParent.mChildren.Count), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { if (mParent != null) SetSiblingIndex(mParent.mChildren.Count); }

		// ---- local values ----

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

		public Vector3 localEulerAngles
		{
			get { return mLocalRotation.eulerAngles; }
			set { mLocalRotation = Quaternion.Euler(value); }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return mParent != null ? mParent.TransformPoint(mLocalPosition) : mLocalPosition; }
			set { mLocalPosition = mParent != null ? mParent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return mParent != null ? mParent.rotation * mLocalRotation : mLocalRotation; }
			set { mLocalRotation = mParent != null ? Quaternion.Inverse(mParent.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// This stub multiplies local scales component by component up the chain and ignores
			// rotation. Unity derives lossy scale from the world matrix, so the two differ under a
			// rotated parent with non-uniform scale. For example, parent (2,1,1) turned 90° about
			// z with child scale (1,1,1) gives (2,1,1) here.
			get { return mParent != null ? Vector3.Scale(mParent.lossyScale, mLocalScale) : mLocalScale; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = mLocalRotation * Vector3.Scale(mLocalScale, p) + mLocalPosition;
			return mParent != null ? mParent.TransformPoint(v) : v;
		}

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = mParent != null ? mParent.InverseTransformPoint(p) : p;
			v = Quaternion.Inverse(mLocalRotation) * (v - mLocalPosition);
			return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
		}

		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
		public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }

		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Translate(Vector3 t, Space relativeTo)
		{
			if (relativeTo == Space.World) position += t;
			else position += TransformDirection(t);
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) mLocalRotation = mLocalRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) mLocalRotation = mLocalRotation * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }

		internal void CopyLocal(Transform from)
		{
			mLocalPosition = from.mLocalPosition;
			mLocalRotation = from.mLocalRotation;
			mLocalScale = from.mLocalScale;
		}
	}
}
