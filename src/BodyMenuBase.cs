using UnityEngine;

// メインメニュー内メニュー切替の基底クラス

public abstract class BodyMenuBase : MonoBehaviour
{
    public abstract GameObject Initialize();
}
