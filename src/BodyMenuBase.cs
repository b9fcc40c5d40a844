using UnityEngine;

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
}
