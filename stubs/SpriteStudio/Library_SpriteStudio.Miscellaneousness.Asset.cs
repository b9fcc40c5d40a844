// SpriteStudio renderer stand-in: prefab helpers.
using UnityEngine;

namespace Library_SpriteStudio.Miscellaneousness
{
	public static class Asset
	{
		// Instantiates the prefab under the parent (at its origin, unrotated, unit scale), or keeps
		// the old instance unless a renewal is asked for.
		public static GameObject PrefabInstantiateChild(GameObject InstanceGameObjectParent, GameObject InstancePrefab, GameObject InstanceGameObjectOld, bool FlagInstanceUnderControlRenew)
		{
			GameObject instance = InstanceGameObjectOld;
			if (FlagInstanceUnderControlRenew && instance != null)
			{
				Object.DestroyImmediate(instance);
				instance = null;
			}
			if (instance == null)
			{
				if (InstancePrefab == null) return null;
				instance = Object.Instantiate(InstancePrefab);
				instance.name = InstancePrefab.name;
			}
			Transform t = instance.transform;
			if (InstanceGameObjectParent != null) t.parent = InstanceGameObjectParent.transform;
			t.localPosition = Vector3.zero;
			t.localEulerAngles = Vector3.zero;
			t.localScale = Vector3.one;
			return instance;
		}
	}
}
