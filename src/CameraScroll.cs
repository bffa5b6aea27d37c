/*
 * Moves this object along its local left axis each frame at moveSpeed, which follows a UI slider,
 * and resets its world x to 0 beyond 110.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraScroll : MonoBehaviour {
	public float moveSpeed = 0.5f;
	public Slider speedSlider;

	void Start() {
		speedSlider.onValueChanged.AddListener ((v) => {
			ChangeSpeed();
		});
	}

	void Update () {
		this.transform.Translate (Vector3.left * (Time.deltaTime * moveSpeed));
		if (transform.position.x > 110) {
			transform.position = new Vector3 (0, transform.position.y, transform.position.z);
		}
	}

	void ChangeSpeed() {
		moveSpeed = speedSlider.value;
	}
}
