/*
 * Shows a hit effect: startBoom places it at the impact point, turns it along the surface normal
 * and plays its sound and particles, and Update destroys it 0.8 s later.
 */
using UnityEngine;

public class LaserBoomController : MonoBehaviour {
    public GameObject particles;

	private float destroyTime;
	private float objectTime = 0.8f;
    // Use this for initialization
    void Start () {
		
    }
	
	// Update is called once per frame
	void Update () {
        // destroyTime starts at 0, so startBoom must run before the first Update or the object is
        // destroyed at once.
        if (Time.time >= destroyTime)
        {
            Destroy(this.gameObject);
        }
    }
	
	public void startBoom(Vector3 point, Vector2 hitnormal, float power, GameObject kickedObject)
	{
		destroyTime = Time.time + objectTime;
		
		this.GetComponent<Transform>().position = point;
		// Subtracting 90° turns the object's up axis onto the normal; a normal of (0, 1) gives 90
		// - 90 = 0°.
		this.GetComponent<Transform>().localRotation = Quaternion.AngleAxis(Mathf.Atan2(hitnormal.y, hitnormal.x) * 180.0f / Mathf.PI - 90.0f, Vector3.forward);

        this.GetComponent<AudioSource>().Play();
		particles.GetComponent<ParticleSystem>().Play();
	}
}
