/*
 * Keeps one object tagged SafeCam alive across scene loads and shows or hides its first child when
 * GameResData.safeAreaUpdate asks: 1 hides it, 2 shows it, and 0 does nothing.
 */
using UnityEngine;

public class FFPrsSafeObject : MonoBehaviour
{
    GameObject gobjMainObject;

    void Awake()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("SafeCam");
        // If another SafeCam object already exists, this copy removes itself so only one survives
        // scene loads.
        if (objs.Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            gobjMainObject = gameObject.transform.GetChild(0).gameObject;
            gobjMainObject.SetActive(false);
        }

    }

    void Update()
    {
        // 処理が無い場合は何もしない
        if (GameResData.safeAreaUpdate == 0) return;

        // 常時表示をしている場合、条件によっては処理を停止する
        if (gobjMainObject.activeSelf)
        {
            if (GameResData.safeAreaUpdate == 1) gobjMainObject.SetActive(false);
        }
        else
        {
            if (GameResData.safeAreaUpdate == 2) gobjMainObject.SetActive(true);
        }

        // Clearing the flag makes each request act once, until FFPrsCameraRatio sets it again in
        // Awake.
        GameResData.safeAreaUpdate = 0;
    }
}
