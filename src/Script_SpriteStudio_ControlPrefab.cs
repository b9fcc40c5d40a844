/*
 * When the game starts, creates a child instance of PrefabUnderControl under this object. It then
 * points that instance's Script_SpriteStudio_Root back at this object as its control object. It
 * hands over this object's draw manager only when the root has none of its own.
 */
using System;
using Library_SpriteStudio.KeyFrame;
using Library_SpriteStudio.Miscellaneousness;
using UnityEngine;

[ExecuteInEditMode()]
[Serializable()]
public class Script_SpriteStudio_ControlPrefab : MonoBehaviour
{
	public Script_SpriteStudio_ManagerDraw InstanceManagerDraw = null;
	public UnityEngine.Object PrefabUnderControl = null;

	void Start ()
	{
		if(null != PrefabUnderControl) {
			GameObject O_InstancePrefab = Asset.PrefabInstantiateChild(gameObject, (GameObject)PrefabUnderControl, null, false);
			if(null != O_InstancePrefab) {
				Script_SpriteStudio_Root Script_Root = O_InstancePrefab.GetComponent<Script_SpriteStudio_Root>();
				if(null != Script_Root) {
					Script_Root.InstanceGameObjectControl = gameObject;

					// A draw manager already set on the instance's root is kept rather than
					// replaced.
					if(null == Script_Root.InstanceManagerDraw) {
						Script_Root.InstanceManagerDraw = InstanceManagerDraw;
					}
				}
			}
		}
	}
}
