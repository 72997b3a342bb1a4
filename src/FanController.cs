/*
 * Spins a rotor about Z by rspeed*6 degrees per second, so rspeed is turns per minute (default 5
 * gives 30°/s). Initialize places the object and plays its audio at a random pitch.
 */
using UnityEngine;

public class FanController : MonoBehaviour {
	public GameObject rotor;

	float rspeed = 0;
	
	// Use this for initialization
	void Start () {
	}
	
	
	// Update is called once per frame
	void Update () {
		
		if (rspeed!=0){
			rotor.transform.Rotate(new Vector3(0,0,Time.deltaTime*rspeed*6));
		}
	}
	
	public void Initialize (MapObject mo,Transform gt){
		mo.SetWorldTransform(gameObject.transform, mo.z+mo.getZOffset());
		rspeed = mo.getPropertyFloat("rspeed",5);
		
		AudioSource aus = GetComponent<AudioSource>();
		aus.pitch = Random.Range(0.8f, 1.2f);
		aus.Play();
	}
}
