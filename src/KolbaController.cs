/*
 * Animates a three-part sprite column whose top, middle and bottom pieces change frame together.
 * All three share one index range taken from top_frames, so mid_frames and bot_frames need at
 * least as many entries. Initialize reads speed and random like the other animated map objects. It
 * then counter-scales the end pieces against the parent's Y scale so they keep their height while
 * the middle stretches.
 */
using UnityEngine;

public class KolbaController : MonoBehaviour {
	public GameObject topSprite;
	public GameObject midSprite;
	public GameObject botSprite;
	
	public Sprite[] top_frames;
	public Sprite[] mid_frames;
	public Sprite[] bot_frames;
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
				currentFrame = Random.Range(0, top_frames.Length);
			} else {
				currentFrame++;
				if (currentFrame>=top_frames.Length)
				{
					currentFrame=0;
				}
			}
			topSprite.GetComponent<SpriteRenderer>().sprite = top_frames[currentFrame];
			midSprite.GetComponent<SpriteRenderer>().sprite = mid_frames[currentFrame];
			botSprite.GetComponent<SpriteRenderer>().sprite = bot_frames[currentFrame];
			nextTime = Time.time + changeSpeed;
		}
	}
	
	public void Initialize (MapObject mo,Transform gt){
		mo.SetWorldTransform(gameObject.transform, mo.z+mo.getZOffset());
		changeSpeed = mo.getPropertyFloat("speed",defaultSpeed);
		isRandom = mo.getPropertyInt("random",defaultIsRandom);
		
		float globaly = transform.localScale.y;
		// With a parent Y scale of 2, the middle gets local Y scale 2 and the end pieces get 0.5,
		// which is world scale 1. The end pieces sit at local ±2.5.
		midSprite.transform.localScale = new Vector3(1,3-2/globaly,1);
		float localy = 3-1/globaly;
		topSprite.transform.localScale = new Vector3(1,1/globaly,1);
		topSprite.transform.localPosition = new Vector3(0,localy,0);
		botSprite.transform.localScale = new Vector3(1,1/globaly,1);
		botSprite.transform.localPosition = new Vector3(0,-localy,0);
	}
}
