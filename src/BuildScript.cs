/*
 * Activates one randomly chosen frame object and moves it down to the bottom of the world view.
 */
using UnityEngine;

public class BuildScript : MonoBehaviour {

	public GameObject[] frames;

	void Start () {
		
		GameObject currentFrame = frames [Random.Range (0, frames.Length)];
		currentFrame.active = true;

		Vector3 pos = transform.position;
		// Start half the view height below centre, then raise by half the sprite height; x and z
		// stay unchanged.
		pos.y = -MApplication.instance.worldViewArea.height / 2f + currentFrame.GetComponent<MSprite> ().height / 2f;
		currentFrame.transform.position = pos;
	}

	void Update () {
	}
}
