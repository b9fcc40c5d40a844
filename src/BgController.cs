/*
 * Swaps the background between a normal and a fever object, and plays a fade animation on an
 * effect object that Update hides again once that animation stops.
 */
using UnityEngine;

public class BgController : MonoBehaviour {
    private int nowBg = 0; // 0:Normal 1:Fever

    public GameObject gobjEffect;
    public GameObject gobjNormal;
    public GameObject gobjFever;
	
	// Update is called once per frame
	void Update () {
        if (gobjEffect.activeSelf && !gobjEffect.GetComponentInChildren<Animation>().isPlaying)
        {
            gobjEffect.SetActive(false);
        }
	}

    public void ChangeBg()
    {
        gobjEffect.SetActive(true);
        gobjEffect.GetComponentInChildren<Animation>().Play("FeverFade_Pic");

        // Each call flips nowBg between 0 and 1, showing the other object.
        if (nowBg == 0)
        {
            gobjNormal.SetActive(false);
            gobjFever.SetActive(true);
            nowBg = 1;
        }
        else
        {
            gobjNormal.SetActive(true);
            gobjFever.SetActive(false);
            nowBg = 0;
        }
    }
}
