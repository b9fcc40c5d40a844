/// <summary>
/// Scales this object's UISprite at Start so that it covers the screen. The orthographic size comes
/// from the assigned camera, else from a GameObject named Camera, else 1. Local scale becomes
/// screen width and height times that size, and the width is raised to at least 640. For example, a
/// 600×400 screen at size 1 gives 640×400.
/// </summary>
public class MenuBGFilterAutoScale : UnityEngine.MonoBehaviour {
    public MenuBGFilterAutoScale() {
    }
    public UnityEngine.Camera camera;
    private void Start() {
        float orthoSize = 1f;
        if (camera != null) {
            orthoSize = camera.orthographicSize;
        } else {
            UnityEngine.GameObject cameraObject = UnityEngine.GameObject.Find("Camera");
            if (cameraObject == null) {
                orthoSize = 1f;
                Utility.Log("GameObject.Camera == null");
            } else {
                UnityEngine.Camera foundCamera = cameraObject.GetComponent<UnityEngine.Camera>();
                if (foundCamera == null) {
                    orthoSize = 1f;
                    Utility.Log("Camera == null");
                } else {
                    orthoSize = foundCamera.orthographicSize;
                }
            }
        }
        Utility.Log(orthoSize);
        float width = UnityEngine.Screen.width * orthoSize;
        if (width < 640f) {
            width = 640f;
        }
        float height = UnityEngine.Screen.height * orthoSize;
        GetComponent<UISprite>().transform.localScale = new UnityEngine.Vector3(width, height, 1f);
    }
}
