/*
 * Plays a title-screen line at a random speed and starts its fade once it passes half the screen
 * size. It drops a copy of square wherever it collides with another object.
 */
using UnityEngine;

public class TitleLineScript : MonoBehaviour {
	public Animation lineAnim;
	public GameObject square;
	public bool vertical = false; //縦切り替えのフラグ(入力するとアニメーション再生スピードの変更と停止位置をスクリーンサイズに依存)
	public TweenAlpha alpha; //フェード用
	private float speed;
	private float endPos;
	// Use this for initialization
	void Start () {
		speed = Random.Range(0.5f, 1.5f);
		foreach (AnimationState state in lineAnim) {
			state.speed = speed;
		}
		if (vertical) endPos = Screen.height / 2;
		else endPos = Screen.width / 2;
	}

	// Update is called once per frame
	void Update () {
		if (!alpha.enabled) {
			if (transform.localPosition.x >= endPos) {
				// Scales the fade to the line's speed: a duration of 0.6 at speed 1.5 becomes 0.4.
				alpha.duration /= speed;
				alpha.enabled = true;
			}
		}
	}

	void DestroyThis() {
		Destroy(transform.parent.gameObject);
	}

	void OnCollisionEnter(Collision collision) {
		GameObject temp = GameObject.Instantiate(square) as GameObject;
		temp.transform.parent = square.transform.parent;
		temp.transform.localScale = Vector3.one;

		Vector3 tempPos = Vector3.zero;
		// A vertical line places the copy at its own x and the other object's y; a horizontal line
		// does the reverse.
		if (vertical) {
			tempPos.x = transform.position.x;
			tempPos.y = collision.transform.position.y;
		} else {
			tempPos.x = collision.transform.position.x;
			tempPos.y = transform.position.y;
		}
		temp.transform.position = tempPos;
		temp.SetActive(true);
	}
}
