/*
 * Draws a laser ray as a LineRenderer segment and then fades it out. startRay sets the ends,
 * colours and hit data. Update moves step from 0 to 1 over 2 seconds: from 0.1 to 0.2 the line
 * fades, at 0.2 it is hidden, and at 1 the object is destroyed. Once step passes a value set by
 * the ray's length, Update asks the parent controller to add a bullet boom at the far end.
 */
using UnityEngine;

public class LaserRayController : MonoBehaviour {
    
    public GameObject followObject;
    public LaserCannon_InvItemController parentController;

	private float duration = 2.0f;
	private float startFade = 0.1f;
	private float hideLaser = 0.2f;
	private bool isBulletBoomDone = false;
	private float bulletBoomTime = 0.1f;
	private float step;
	
	private Color c1;
	private Color c2;
	
	private Vector3[] points;

	private Vector2 hitnormal;
	private float power;
	private GameObject kickedObject;
	private Vector3 collisionPoint;
	
    // Use this for initialization
    void Start () {
		
    }
	
	// Update is called once per frame
	void Update () {
		
		// step is a fraction of duration, not seconds: 0.1 is 0.2 s and hideLaser 0.2 is 0.4 s.
		step += Time.deltaTime / duration;
		
		if( step >= 1.0f )
		{
			Destroy(this.gameObject);
		}
		else if( step >= hideLaser )
		{
			this.gameObject.GetComponent<LineRenderer>().enabled = false;
		}
		else
		{
			if( step >= startFade )
			{
				// Fades linearly across the fade window, for example step 0.15 gives 1 - 0.05 /
				// 0.1 = 0.5.
				float opacity = 1.0f - (step - startFade) / (hideLaser - startFade);
				c1.a = opacity;
				c2.a = opacity;
				this.gameObject.GetComponent<LineRenderer>().SetColors(c1, c2);
			}
			
			if( followObject != null )
			{
				// Only the start point follows the shooter; the hit point stays fixed.
				points[0] = followObject.transform.position;
				this.gameObject.GetComponent<LineRenderer>().SetPositions(points);
			}
			// This check sits in the visible branch, so the boom is raised only if bulletBoomTime
			// is below hideLaser, which means rays shorter than 40 units.
			if( isBulletBoomDone == false && step >= bulletBoomTime )
			{
				isBulletBoomDone = true;
				parentController.addBulletBoom(collisionPoint, hitnormal, power, 1, kickedObject);
			}
		}
    }
	
	public void startRay(Vector2 from, Vector2 to, Color from_color, Color to_color, Vector2 hitvec, GameObject kicked, GameObject follow)
	{
		step = 0;
		c1 = from_color;
		c2 = to_color;
		followObject = follow;
		hitnormal = hitvec;
		power = 0.1f;
		kickedObject = kicked;
		
		Vector3 z = this.gameObject.transform.position;
		points = new Vector3[]{new Vector3(from.x, from.y, z.z), new Vector3(to.x, to.y, z.z)};
		collisionPoint = points[1];
		
		this.GetComponent<LineRenderer>().SetColors(from_color, to_color);
		this.GetComponent<LineRenderer>().SetPositions(points);
		
		this.GetComponent<LineRenderer>().enabled = true;
		this.GetComponent<AudioSource>().Play();
		
		isBulletBoomDone = false;
		// Length divided by 200 in step units; for example a 10-unit ray gives 0.05, so the boom
		// comes at 0.1 s.
		bulletBoomTime = (points[0] - points[1]).magnitude / 200.0f;
		
	}
}
