/*
 * Gives the whole screen as the safe area, with origin zero and full pixel width and height,
 * rebuilt on each read.
 */
using UnityEngine;

public class FFprsSafeArea
{
    public static Rect SafeArea
    {
        get
        {
            // デフォルトの値は、アスペクトファイルを無視する設定で取得
            float fx = 0;
            float fy = 0;
            float fw = Screen.width;
            float fh = Screen.height;
            return new Rect(fx, fy, fw, fh);
        }
    }
}
