/*
 * Animates an image by cycling through sprite frames, moving on one frame whenever more than 0.06
 * seconds of frame time has built up.
 */
using UnityEngine;
using UnityEngine.UI;

public class Spinner : MonoBehaviour {

	public Image spinner;
	public Sprite[] frames;
	int frameIndex = 0;

	float frameTime = 0;
	float frameLength = 0.06f;

	// Update is called once per frame
	void Update () {

		frameTime += Time.deltaTime;
		if (frameTime > frameLength)
		{
			spinner.sprite = frames[frameIndex++ % frames.Length];
			frameTime -= frameLength;
		}
	}
}
