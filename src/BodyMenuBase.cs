using UnityEngine;
using System.Collections.Generic;

// メインメニュー内メニュー切替の基底クラス

public abstract class BodyMenuBase : MonoBehaviour
{
    // The anchor MainMenuScript slides when the body changes (it finds it in the children).
    public UIAnchor bodyAnchor;

    public abstract GameObject Initialize();

    // A part of the screen, made from its prefab (Resources/Prefab/name) under this screen.
    protected T newPart<T>(string name) where T : Component
    {
        GameObject obj = Instantiate(Resources.Load("Prefab/" + name)) as GameObject;
        obj.name = name;
        obj.transform.parent = transform;
        return obj.GetComponent<T>();
    }

    // The num objects name0, name1 … under parent that the screen's scene lists in a field.
    protected static List<GameObject> sceneSlots(GameObject parent, string name, int num)
    {
        List<GameObject> slots = new List<GameObject>();
        for (int i = 0; i < num; i++)
        {
            slots.Add(parent.transform.Find(name + i).gameObject);
        }
        return slots;
    }
}
