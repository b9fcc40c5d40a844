// SpriteStudio renderer stand-in: the handle of one part (a child object of the root).
using UnityEngine;

namespace Library_SpriteStudio.Control
{
	public class Parts
	{
		public GameObject InstanceGameObject;
		public Transform InstanceTransform;

		public Parts(GameObject instance)
		{
			InstanceGameObject = instance;
			InstanceTransform = instance != null ? instance.transform : null;
		}
	}
}
