/*
 * Scrolls a chain texture along a line. Initialize places the object from a MapObject and reads a
 * scroll speed. It also sets the texture tiling on the first material of both this object's and
 * the core's LineRenderer, then plays one of two clips at a random pitch. Update then scrolls only
 * the core's texture horizontally.
 */
using UnityEngine;

public class ChainsetController : MonoBehaviour {
	public GameObject core;
	public AudioClip clip1;
	public AudioClip clip2;

	float xoffset = 0;
	float speed = 5;
	float xscale = 1;
	
	// Use this for initialization
	void Start () {
	}
	
	
	// Update is called once per frame
	void Update () {
		
		if (speed!=0){
			// A speed of 5 adds 5/60 ≈ 0.083 per second, so one full scroll takes 12 seconds.
			// Repeat keeps the offset inside 0–1.
			xoffset+=Time.deltaTime*(speed/60);
			xoffset=Mathf.Repeat(xoffset,1);
			
			Material[] mats = core.GetComponent<LineRenderer>().materials;
			if (mats.Length>0){
				mats[0].mainTextureOffset = new Vector2(xoffset, 0);
				mats[0].mainTexture.wrapMode = TextureWrapMode.Repeat;
			} 
		}
	}
	
	public void Initialize (MapObject mo,Transform gt){
		mo.SetWorldTransform(gameObject.transform, mo.z+mo.getZOffset());
		// A Y scale of 4 gives a tiling of 1, so one texture repeat spans the line.
		xscale = 0.25f*gameObject.transform.localScale.y;
		speed = mo.getPropertyFloat("speed",5);
		
		Material[] mats = GetComponent<LineRenderer>().materials;
		if (mats.Length>0){
			mats[0].mainTexture.wrapMode = TextureWrapMode.Repeat;
			mats[0].mainTextureOffset = new Vector2(0, 0);
			mats[0].mainTextureScale = new Vector2(xscale, 1);
		} 
		Material[] mats2 = core.GetComponent<LineRenderer>().materials;
		if (mats2.Length>0){
			mats2[0].mainTexture.wrapMode = TextureWrapMode.Repeat;
			mats2[0].mainTextureOffset = new Vector2(0, 0);
			mats2[0].mainTextureScale = new Vector2(xscale, 1);
		} 
		
		AudioSource aus = GetComponent<AudioSource>();
		aus.pitch = Random.Range(0.8f, 1.2f);
		aus.clip = (Random.Range(0f, 1f)>0.5f)?clip2:clip1;
		aus.Play();
	}
}
