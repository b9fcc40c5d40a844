using UnityEngine;

/// <summary>
/// Fits the cameras to a 640x960 design frame. Space beyond 720 wide is pillarboxed, and space
/// beyond 1136 tall (1386 in full screen) is letterboxed.
/// </summary>
public class FFPrsCameraRatio : MonoBehaviour
{
    public bool isIgnoreSafeArea;

    /// <summary>
    /// The maximum width to show to the player. Beyond this area will be shown as black bars on the left/right
    /// </summary>
    private const float c_maxWidth = 720.0f;

    /// <summary>
    /// The maximum height to show to the player. Beyond this area will be shown as black bars at the top/bottom
    /// </summary>
    private const float c_maxHeight = 1136.0f;


    /// <summary>
    /// The maximum height to show to the player in full screen mode. Beyond this area will be shown as black bars at the top/bottom
    /// </summary>
    private const float c_fullHeight = 1386.0f;

    /// <summary>
    /// Do we always want to fit the width on the screen or always should we fit the height
    /// </summary>
    public bool isFitWidth;

    /// <summary>
    /// The cameras that should be resized if aspect ratio changes
    /// </summary>
    public Camera[] fixedCamera;

    public bool isFullScreen = true;

    private int fixWidth = 640;
    private int fixHeight = 960;
    private int baseWidth;
    private int baseHeight;
    private float baseAspect = 0.75f;
    private float longAspect = 0.5625f;

    private Rect SafeArea = new Rect(0, 0, 0, 0);

    void Awake()
    {
        // Captured before the narrow-screen override below, so get_length always scales from
        // 640x960.
        baseWidth = fixWidth;
        baseHeight = fixHeight;

        Utility.Log("W=" + Screen.width + " : H=" + Screen.height);

        SafeArea = FFprsSafeArea.SafeArea;
        // 1 asks FFPrsSafeObject to hide the overlay and 2 to show it; a pending 2 is never
        // overwritten here.
        if (GameResData.safeAreaUpdate < 2) GameResData.safeAreaUpdate = isFullScreen ? 1 : 2;
        Utility.Log("SafeArea Y=" + SafeArea.y + " : SafeArea H=" + SafeArea.height);

        // On screens narrower than 3:4 the frame becomes the screen itself; e.g. 1080x2340 gives
        // 1080x2340.
        if ((float)Screen.width / (float)Screen.height < baseAspect)
        {
            fixHeight = Screen.height;
            fixWidth = Screen.width;
        }

        int width = fixWidth;
        int height = fixHeight;



        // We cannot zoom until we have a camera
        if (fixedCamera != null)
        {
            // Get the length in which we want to adjust everything based on our frame size
            float length = get_length(width, height);

            // Translate it into the camera rect value
            Rect aspect = calc_aspect(width, height, length, ref length);

            // Modify all the cameras we have
            foreach (Camera camera in fixedCamera)
            {
                camera.rect = aspect;
                camera.orthographicSize = length;
            }

            // Needs at least one camera once the array is set.
            GameResData.cameraOrthographicSize = fixedCamera[0].orthographicSize;
        }
    }

    Rect calc_aspect(float width, float height, float set_len, ref float ref_scale)
    {
        //宽高比
        float target_aspect = width / height;
        //获取屏幕宽高比
        float window_aspect = (float)Screen.width / (float)Screen.height;
        float scale_height = window_aspect / target_aspect;//计算高度百分比
        Rect reResult = new Rect(0, 0, 1, 1);//取得矩形框的原始高宽百分比


        float resWidth = set_len * Screen.width;
        float resHeight = set_len * Screen.height;

        float base512Aspect = (float)fixWidth / (float)fixHeight;



        if (Screen.height > SafeArea.height && !isIgnoreSafeArea)
        {
            reResult.y = SafeArea.y / Screen.height;
            reResult.height = SafeArea.height / Screen.height;
            ref_scale = set_len * reResult.height;
        }


        // If we are wider than the maximum we want to show
        if (c_maxWidth < resWidth)
        {
            target_aspect = c_maxWidth / height;
            scale_height = window_aspect / target_aspect;
            //看看现在需要的高度了
            scale_height = 1.0f / scale_height; //与高度比值的transRate成反比
            
            // Centred pillarbox; e.g. 2048x1536 with length 0.625 gives width 0.5625 and x
            // 0.21875. This also drops any safe-area offset.
            reResult.x = (1 - scale_height) / 2;
            reResult.y = 0;
            reResult.height = 1;
            ref_scale = set_len;
            reResult.width = scale_height;
        }

        float max_height = c_maxHeight;
        if (isFullScreen)
        {
            max_height = c_fullHeight;
        }

        // If we are taller than the maximum we want
        if (max_height < resHeight && Mathf.Abs(max_height - resHeight) > 3 && longAspect != base512Aspect)
        {
            float rate = Mathf.Abs(width / resWidth);
            target_aspect = width / max_height;
            // Reduces to max_height / resHeight; e.g. windowed 1080x2340 gives 1136 / 1386.7 =
            // 0.819, so y = 0.090.
            scale_height = window_aspect / target_aspect * rate;

            reResult.x = 0;
            reResult.width = 1;

            reResult.y = (1 - scale_height) / 2;
            reResult.height = scale_height;
            // Equals set_len * scale_height, so world units per pixel stay the same inside the
            // shorter viewport.
            ref_scale = max_height / Screen.height;

        }

        return reResult;
    }


    float get_length(float width, float height)
    {
        // Example: a 1080-wide screen gives 640 / 1080 = 0.593.
        if (isFitWidth || (float)Screen.width / (float)Screen.height < baseAspect)
            return (float)baseWidth / Screen.width;
        return (float)baseHeight / Screen.height;
    }
}
