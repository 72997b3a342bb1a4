/*
 * Switches a SpriteRenderer to a new frame every changeSpeed seconds, stepping in order with
 * wrap-around or picking a random frame. Initialize places the object and reads speed and random
 * from the map object, falling back to the inspector defaults.
 */
using UnityEngine;

public class FramedAnimationController : MonoBehaviour {
	public Sprite[] frames;
	public int defaultIsRandom;
	public float defaultSpeed = 0.5f;

	int isRandom = 0;
	
	int currentFrame = 0;
	float nextTime = 0;
	float changeSpeed = 0.5f;
	
	
	// Use this for initialization
	void Start () {
	}
	
	
	// Update is called once per frame
	void Update () {
		if (nextTime<Time.time){
			if (isRandom!=0){
				currentFrame = Random.Range(0, frames.Length);
			} else {
				// The index grows before use, so the first frame shown in order is index 1 unless
				// there is only one frame.
				currentFrame++;
				if (currentFrame>=frames.Length)
				{
					currentFrame=0;
				}
			}
			GetComponent<SpriteRenderer>().sprite = frames[currentFrame];
			nextTime = Time.time + changeSpeed;
		}
	}
	
	public void Initialize (MapObject mo,Transform gt){
		mo.SetWorldTransform(gameObject.transform, mo.z+mo.getZOffset());
		changeSpeed = mo.getPropertyFloat("speed",defaultSpeed);
		isRandom = mo.getPropertyInt("random",defaultIsRandom);
	}
}
