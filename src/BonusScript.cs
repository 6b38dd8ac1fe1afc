/*
 * Pickup showing a random sprite; touching a Player-tagged collider adds 1 to the score and
 * destroys it.
 */
using UnityEngine;

public class BonusScript : MonoBehaviour {

	public Sprite[] frames;
	public bool isCat;
	public int score;

	void Start () {

		// Integer Random.Range excludes its max, so cats use frames 0-1 and others use frames 2-4.
		if (isCat) {
			GetComponent<SpriteRenderer> ().sprite = frames [Random.Range (0, 2)];
		} else {
			GetComponent<SpriteRenderer> ().sprite = frames [Random.Range (2, 5)];
		}

	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.tag == "Player") {
			Camera.main.GetComponent<Game> ().recountScore (1);
			Destroy (gameObject);
		}
	}

	void Update () {
	}
}
